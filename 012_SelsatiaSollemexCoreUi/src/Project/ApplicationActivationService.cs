/*
 * Keeps the active flag of per-application settings in step with which system types are active in
 * the currently opened project. The dependency service maps a system type to the applications it
 * enables, and an application back to the system types that use it. The dictionary below turns an
 * application type into the settings id used to load that application's settings. Each changed
 * settings object is handed to the caller's repository through Update, but neither method calls
 * SaveChanges, so committing stays with the caller that owns the repository.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Ui.Project
{
    public class ApplicationActivationService : IApplicationActivationService
    {
        private readonly ISystemSettingDependencyService systemSettingDependencyService;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IApplicationSettingsRepository<IApplicationSettingsModel> applicationSettingsRepository;

        /// <summary>
        /// Every application type the dependency service returns must have an entry here, because
        /// the indexer throws KeyNotFoundException for a missing key.
        /// </summary>
        private readonly IDictionary<ApplicationType, string> applicationTypeToSettingsId = new Dictionary<ApplicationType, string>
                                                                                           {
                                                                                               {ApplicationType.Timer, "TimerSettings"},
                                                                                               {ApplicationType.Scenes, "ScenesSettings"},
                                                                                               {ApplicationType.Visu, "VisualizationSettings"},
                                                                                               {ApplicationType.Logic, "LogicEditorSettings"},
                                                                                               {ApplicationType.Alarm, "AlarmSystemSettings"},
                                                                                               {ApplicationType.DCS, "DoorCommunicationSettings"},
                                                                                               {ApplicationType.Sda, "SecureDeviceAccessSettings"},
                                                                                           };

        public ApplicationActivationService(ISystemSettingDependencyService systemSettingDependencyService, ICurrentProjectProvider currentProjectProvider, IApplicationSettingsRepository<IApplicationSettingsModel> applicationSettingsRepository)
        {
            this.systemSettingDependencyService = systemSettingDependencyService;
            this.currentProjectProvider = currentProjectProvider;
            this.applicationSettingsRepository = applicationSettingsRepository;
        }

        public void DeactivateApplicationSettings(SystemTypeEnum deactivatedSystemType, IRepository repository)
        {
            // An application stays active only if some other system type that uses it is still
            // active. The deactivated type is excluded explicitly, so its own entry is ignored
            // whatever its IsActive value is.
            foreach (var applicationType in systemSettingDependencyService.GetApplicationsForSelection(deactivatedSystemType))
            {
                var systemsUsingApplication = systemSettingDependencyService.GetSystemTypesForApplicationOnSelection(applicationType);

                var activeSystems = currentProjectProvider.GetSystemsSettings()
                                                          .Where(setting => systemsUsingApplication.Contains(setting.SystemType) && setting.SystemType != deactivatedSystemType);

                var applicationSettings = applicationSettingsRepository.Get(currentProjectProvider.GetCurrentOpenedProject(), repository, applicationTypeToSettingsId[applicationType]);
                // Example: if Timer is used by system types A and B and A is deactivated, Timer
                // keeps IsActive true when B's setting is active, and becomes false when B is
                // inactive or has no settings entry in the project.
                applicationSettings.IsActive = activeSystems.Any(system => system.IsActive);

                repository.Update(applicationSettings);
            }
        }

        public void ActivateAllApplications(SystemTypeEnum activatedApplication, IRepository repository)
        {
            foreach (var applicationType in systemSettingDependencyService.GetApplicationsForSelection(activatedApplication))
            {
                var applicationSettings = applicationSettingsRepository.Get(currentProjectProvider.GetCurrentOpenedProject(), repository, applicationTypeToSettingsId[applicationType]);
                // Activation is unconditional: every application the activated system type enables
                // is switched on, whether or not other systems use it.
                applicationSettings.IsActive = true;

                repository.Update(applicationSettings);
            }
        }
    }
}
