/*
 * Sets which project modules are active by writing IsActive on each per-project
 * application-settings model. Create applies the six flags from the converted project settings and
 * saves them. Update, called after the objects have been created, switches timers and scenes on
 * whenever a DoorCommunicationModule physical device was created. UpdateModuleSetting does the
 * write for every flag: a missing settings model is skipped, and a null flag becomes false.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.Projects;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Core.Project.ProjectCreation
{
    public class ProjectScopeCreationOperation : IProjectScopeCreationOperation
    {
        private readonly IApplicationSettingsRepository<IApplicationSettingsModel> settingsRepository;
        private readonly IRepositoryFactory repositoryFactory;

        public ProjectScopeCreationOperation(IApplicationSettingsRepository<IApplicationSettingsModel> settingsRepository, IRepositoryFactory repositoryFactory)
        {
            this.settingsRepository = settingsRepository;
            this.repositoryFactory = repositoryFactory;
        }

        public void Create(IProjectModel projectModel, IProjectSettings projectSettings, IRepository repository)
        {
            // The settings are read and written through a repository that the factory builds over
            // the caller's repository, and it is disposed once the settings have been applied.
            using (var repositoryWithNewItems = this.repositoryFactory.CreateRepository(repository))
            {
                this.SetProjectSettings(projectModel, projectSettings, repositoryWithNewItems);
            }
        }

        public void Update(IProjectModel projectModel, IDictionary<int, IServiceObject> createdObjects, IRepository repository)
        {
            // Only created objects that are physical devices are checked. Without a door
            // communication module, the timer and scenes flags keep the values Create gave them.
            if (createdObjects.Values.OfType<IPhysicalDeviceModel>().Any(phDev => phDev.SystemType == SystemTypeEnum.DoorCommunicationModule))
            {
                using (var repositoryWithNewItems = this.repositoryFactory.CreateRepository(repository))
                {
                    // The models are looked up through the wrapper repository but updated on the
                    // outer repository. No save happens here; in CreateProject, the later
                    // SaveChanges on that outer repository persists the change.
                    this.UpdateModuleSetting(
                        repository,
                        true,
                        this.settingsRepository.Get(projectModel, repositoryWithNewItems, "TimerSettings"));
                    this.UpdateModuleSetting(
                        repository,
                        true,
                        this.settingsRepository.Get(projectModel, repositoryWithNewItems, "ScenesSettings"));
                }
            }
        }

        private void SetProjectSettings(IProjectModel projectModel, IProjectSettings projectSettings, IRepository repository)
        {
            // With no settings, no model is touched and nothing is saved, so every module keeps
            // its existing state.
            if (projectSettings != null)
            {
                this.UpdateModuleSetting(
                    repository,
                    projectSettings.DoorCommunicationSettings,
                    this.settingsRepository.Get(projectModel, repository, "DoorCommunicationSettings"));

                this.UpdateModuleSetting(
                    repository,
                    projectSettings.VisualizationSettings,
                    this.settingsRepository.Get(projectModel, repository, "VisualizationSettings"));

                this.UpdateModuleSetting(
                    repository,
                    projectSettings.TimerSettings,
                    this.settingsRepository.Get(projectModel, repository, "TimerSettings"));

                this.UpdateModuleSetting(
                    repository,
                    projectSettings.ScenesSettings,
                    this.settingsRepository.Get(projectModel, repository, "ScenesSettings"));

                this.UpdateModuleSetting(
                    repository,
                    projectSettings.AlarmSystemSettings,
                    this.settingsRepository.Get(projectModel, repository, "AlarmSystemSettings"));

                this.UpdateModuleSetting(
                    repository,
                    projectSettings.LogicEditorSettings,
                    this.settingsRepository.Get(projectModel, repository, "LogicEditorSettings"));

                // Saves the six updates in one call on the repository that Create passed in.
                repository.SaveChanges();
            }
        }

        private void UpdateModuleSetting(IRepository repository, bool? settingsActive, IApplicationSettingsModel applicationSettingsModel)
        {
            if (applicationSettingsModel != null)
            {
                // GetValueOrDefault maps null to false, so a setting that is absent from the
                // source, for example ScenesSettings, switches that module off.
                applicationSettingsModel.IsActive = settingsActive.GetValueOrDefault();

                repository.Update(applicationSettingsModel);
            }
        }
    }
}
