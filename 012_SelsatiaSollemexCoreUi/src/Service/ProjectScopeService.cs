namespace Selsatia.Sollemex.Core.Ui.Service
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using Selsatia.Sollemex.Core.Ui.Interfaces.Service;

    /// <summary>
    /// Offer method to activate projectscopes by systemType.
    /// </summary>
    public class ProjectScopeService : IProjectScopeService
    {
        /// <summary>
        /// Dictionary is used for faster lookup instead of LINQ method at runtime.
        /// </summary>
        private static readonly IDictionary<ApplicationType, string> ApplicationSettingIds = new[]
        {
            new { SettingsId = "AlarmSystemSettings", ApplicationType = ApplicationType.Alarm },
            new { SettingsId = "DoorCommunicationSettings", ApplicationType = ApplicationType.DCS },
            new { SettingsId = "LogicEditorSettings", ApplicationType = ApplicationType.Logic },
            new { SettingsId = "ScenesSettings", ApplicationType = ApplicationType.Scenes },
            new { SettingsId = "SecureDeviceAccessSettings", ApplicationType = ApplicationType.Sda },
            new { SettingsId = "TimerSettings", ApplicationType = ApplicationType.Timer },
            new { SettingsId = "VisualizationSettings", ApplicationType = ApplicationType.Visu }
        }.ToDictionary(entry => entry.ApplicationType, entry => entry.SettingsId);

        /// <summary>
        /// The current project provider.
        /// </summary>
        private readonly ICurrentProjectProvider currentProjectProvider;

        /// <summary>
        /// The system setting dependency service.
        /// </summary>
        private readonly ISystemSettingDependencyService systemSettingDependencyService;

        /// <summary>
        /// The application settings repository.
        /// </summary>
        private readonly IApplicationSettingsRepository<IApplicationSettingsModel> applicationSettingsRepository;

        /// <summary>
        /// The repository factory.
        /// </summary>
        private readonly IRepositoryFactory repositoryFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectScopeService"/> class.
        /// </summary>
        /// <param name="systemSettingDependencyService">The system setting dependency service.</param>
        /// <param name="applicationSettingsRepository">The application settings repository.</param>
        /// <param name="repositoryFactory">The repository factory.</param>
        /// <param name="currentProjectProvider">The current project provider.</param>
        public ProjectScopeService(
            ISystemSettingDependencyService systemSettingDependencyService,
            IApplicationSettingsRepository<IApplicationSettingsModel> applicationSettingsRepository,
            IRepositoryFactory repositoryFactory,
            ICurrentProjectProvider currentProjectProvider)
        {
            this.systemSettingDependencyService = systemSettingDependencyService;
            this.applicationSettingsRepository = applicationSettingsRepository;
            this.repositoryFactory = repositoryFactory;
            this.currentProjectProvider = currentProjectProvider;
        }

        /// <inheritdoc cref="IProjectScopeService"/>
        public void EnableProjectScopes(ProjectType projectType, IProjectModel projectModel)
        {
            // All updates share one repository, so nothing is written until SaveChanges runs after
            // every system and application has been switched on.
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                this.EnableSystemsAndApplications(repository, projectType, projectModel);
                repository.SaveChanges();
            }
        }

        /// <summary>
        /// Enables all required systems and applications.
        /// </summary>
        /// <param name="repository">The configuration service.</param>
        /// <param name="projectType">Type of the project.</param>
        /// <param name="projectModel">The project model.</param>
        private void EnableSystemsAndApplications(IRepository repository, ProjectType projectType, IProjectModel projectModel)
        {
            // A null result from the dependency service means nothing is enabled and SaveChanges
            // then has no pending updates to write.
            var enabledSystemType = this.systemSettingDependencyService.GetSystemsForCreation(projectType)?.ToArray();

            if (enabledSystemType != null)
            {
                // Distinct removes applications requested by more than one system, so each
                // application setting is loaded and updated once.
                var applications = enabledSystemType
                    .SelectMany(system => this.EnableSystemAndGetRelatedApplications(repository, projectModel, projectType, system))
                    .Distinct()
                    .ToArray();

                // ToArray never returns null, so this check always passes; an empty array simply
                // enables no applications.
                if (applications != null)
                {
                    foreach (var application in applications)
                    {
                        this.EnableApplication(repository, projectModel, application);
                    }
                }
            }
        }

        /// <summary>
        /// Enables the given system and its related application.
        /// </summary>
        /// <param name="repository">The configuration service.</param>
        /// <param name="projectModel">The project model.</param>
        /// <param name="projectType">Type of the project.</param>
        /// <param name="system">The system.</param>
        /// <returns>
        /// Returns a collection of absolut necessary Applications and System Types which are encouraged to enabled.
        /// </returns>
        private IEnumerable<ApplicationType> EnableSystemAndGetRelatedApplications(IRepository repository, IProjectModel projectModel, ProjectType projectType, SystemTypeEnum system)
        {
            // Remote access is kept both on the project model and as a system setting, so both are
            // updated.
            if (system == SystemTypeEnum.Sda)
            {
                projectModel.IsRemoteAccessActive = true;
                repository.Update(projectModel);
            }

            // The system setting comes from the current project provider rather than from the
            // project model passed in.
            var systemSetting = this.currentProjectProvider.GetSystemSettingsByType(system);
            systemSetting.IsActive = true;
            repository.Update(systemSetting);

            // Applications are collected per system here and enabled only after every system
            // setting has been updated.
            return this.systemSettingDependencyService.GetApplicationsForCreation(system, projectType);
        }

        /// <summary>
        /// Enables the given application.
        /// </summary>
        /// <param name="repository">The configuration service.</param>
        /// <param name="projectModel">The project model.</param>
        /// <param name="application">The application.</param>
        private void EnableApplication(IRepository repository, IProjectModel projectModel, ApplicationType application)
        {
            // Application types with no entry in ApplicationSettingIds are skipped without an
            // error, so a new application type needs an entry there to be enabled.
            if (ApplicationSettingIds.ContainsKey(application))
            {
                var applicationSetting = this.applicationSettingsRepository.Get(projectModel, repository, ApplicationSettingIds[application]);
                applicationSetting.IsActive = true;
                repository.Update(applicationSetting);
            }
        }
    }
}
