/*
 * Finds a project's application settings by name, where the name is a setting's EntityName.
 * Settings are read from the ProjectSettings child collection. That collection belongs either to
 * the currently opened project, through a repository from the factory, or to a project and
 * repository the caller supplies. The overloads without an id use the settingsId given at
 * construction.
 */
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.ProjectSettings
{
    public class ApplicationSettingsRepository<TApplicationSettingsModel> : IApplicationSettingsRepository<TApplicationSettingsModel>, IApplicationsSettingsRepository
        where TApplicationSettingsModel : class, IApplicationSettingsModel
    {
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly string settingsId;

        public ApplicationSettingsRepository(
            ICurrentProjectProvider currentProjectProvider,
            IRepositoryFactory repositoryFactory,
            string settingsId)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.repositoryFactory = repositoryFactory;
            this.settingsId = settingsId;
        }

        public TApplicationSettingsModel Get()
        {
            // Returns null when no setting matches, and a match of another model type makes the
            // cast throw.
            return (TApplicationSettingsModel)GetApplicationsSettings().FirstOrDefault(m => m.EntityName == settingsId);
        }

        /// <summary>
        /// The caller owns repository, and it is not disposed here.
        /// </summary>
        public IApplicationSettingsModel Get(IProjectModel projectModel, IRepository repository, string id)
        {
            return repository.GetChildCollection<IApplicationSettingsModel>(projectModel, QualifiedName.ProjectSettings)
                .FirstOrDefault(m => m.EntityName == id);
        }

        public IApplicationSettingsModel Get(IProjectModel projectModel, IRepository repository)
        {
            return Get(projectModel, repository, settingsId);
        }

        public IObservableCollection<IApplicationSettingsModel> GetApplicationsSettings(IRepository existingRepository=null)
        {
            var currentProject = currentProjectProvider.GetCurrentOpenedProject();
            // The factory's repository is disposed when the method returns, after the collection
            // has been obtained from it.
            using (var repository = repositoryFactory.CreateRepository(existingRepository))
            {
                return repository.GetChildCollection<IApplicationSettingsModel>(currentProject, QualifiedName.ProjectSettings);
            }
        }

        public IApplicationSettingsModel GetApplicationSetting(string settingId)
        {
            // Unlike the lookups above, SingleOrDefault throws if two settings share the name.
            return GetApplicationsSettings().SingleOrDefault(s => s.EntityName.Equals(settingId));
        }
    }
}
