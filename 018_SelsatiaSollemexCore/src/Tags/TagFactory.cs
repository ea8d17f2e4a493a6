/*
 * Turns project configuration, view types and device packages into system and application tag
 * strings. Each source is first reduced to enum values, taken from active settings, from the
 * static tables below, or from a package's sub-devices. The injected tag dictionaries then map
 * each value to its tag. The project-scope queries are deferred iterators over lazily resolved
 * services, so the settings are read each time a result is enumerated, not when the method is
 * called.
 */
namespace Selsatia.Sollemex.Core.Tags
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DevicePackage;
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    using Resources = Resources.Resources;

    /// <summary>
    /// Provides the system and application tags for project settings, views and device packages.
    /// </summary>
    public class TagFactory : ITagFactory
    {
        /// <summary>
        /// Maps device type codes to their systems and is used when a found package's sub-devices
        /// yield no tags. GetFallbackSystemFromDeviceType calls Single on an entry, so each entry
        /// must keep exactly one system.
        /// </summary>
        private static readonly Dictionary<string, IEnumerable<SystemTypeEnum>> FallbackDeviceSystemDictionary =
            new Dictionary<string, IEnumerable<SystemTypeEnum>>
            {
                { "GIADEVKX01", new[] { SystemTypeEnum.Knx } },
                { "GIBDEVDC01", new[] { SystemTypeEnum.Dcs } },
                { "GILOMOKX01", new[] { SystemTypeEnum.Knx } },
                { "GIGSRVKX02", new[] { SystemTypeEnum.Knx } },
                { "GIALRMKXIP", new[] { SystemTypeEnum.Alarm } },
                { "GIG1LXKXIP", new[] { SystemTypeEnum.Dcs } },
            };

        /// <summary>
        /// Maps device type codes to the applications assumed for that device. It is used, like the
        /// system table, when sub-devices yield no application tags.
        /// </summary>
        private static readonly Dictionary<string, IEnumerable<ApplicationType>> FallbackDeviceApplicationDictionary =
            new Dictionary<string, IEnumerable<ApplicationType>>
            {
                { "GIADEVKX01", new[] { ApplicationType.DeviceStack, ApplicationType.Logic, ApplicationType.Timer, ApplicationType.Scenes, ApplicationType.Sequences, ApplicationType.Visu } },
                { "GIBDEVDC01", new[] { ApplicationType.DeviceStack, ApplicationType.DCS } },
                { "GILOMOKX01", new[] { ApplicationType.DeviceStack, ApplicationType.Logic, ApplicationType.Timer, ApplicationType.Scenes, ApplicationType.Sequences } },
                { "GIGSRVKX02", new[] { ApplicationType.DeviceStack, ApplicationType.Logic, ApplicationType.Timer, ApplicationType.Scenes, ApplicationType.Sequences, ApplicationType.Visu } },
                { "GIALRMKXIP", new[] { ApplicationType.DeviceStack, ApplicationType.Alarm } },
                { "GIG1LXKXIP", new[] { ApplicationType.DeviceStack } },
            };

        /// <summary>
        /// Maps an application settings entity name to its application type; settings whose names
        /// are not listed here are skipped by the project-scope query.
        /// </summary>
        private static readonly Dictionary<string, ApplicationType> ApplicationSettingsDictionary =
            new Dictionary<string, ApplicationType>
            {
                { "AlarmSystemSettings", ApplicationType.Alarm },
                { "TimerSettings", ApplicationType.Timer },
                { "ScenesSettings", ApplicationType.Scenes },
                { "LogicEditorSettings", ApplicationType.Logic },
                { "VisualizationSettings", ApplicationType.Visu },
                { "DoorCommunicationSettings", ApplicationType.DCS }
            };

        /// <summary>
        /// Maps view types to the applications they concern. Undefined maps to an empty array,
        /// which GetTypedTagsFromDictionary turns into the single undefined tag rather than an
        /// empty result.
        /// </summary>
        private static readonly Dictionary<string, IEnumerable<ApplicationType>> ViewApplicationDictionary =
            new Dictionary<string, IEnumerable<ApplicationType>>
            {
                { NavigationContextTags.Alarm, new[] { ApplicationType.Alarm } },
                { NavigationContextTags.Logic, new[] { ApplicationType.Logic } },
                { NavigationContextTags.TimerScenesAndSequences, new[] { ApplicationType.Timer, ApplicationType.Scenes, ApplicationType.Sequences } },
                { NavigationContextTags.Visualization, new[] { ApplicationType.Visu } },
                { NavigationContextTags.Timer, new[] { ApplicationType.Timer } },
                { NavigationContextTags.Scenes, new[] { ApplicationType.Scenes } },
                { NavigationContextTags.GeneralBuildingsAndDevices, new[] 
                    {
                        ApplicationType.Alarm,
                        ApplicationType.Logic,
                        ApplicationType.Visu,
                        ApplicationType.Timer,
                        ApplicationType.Scenes,
                        ApplicationType.Sequences,
                        ApplicationType.DCS
                    } },
                { NavigationContextTags.GeneralUsers, new[] { ApplicationType.Alarm, ApplicationType.Visu } },
                { NavigationContextTags.Undefined, new ApplicationType[0] }
            };

        /// <summary>
        /// Lazy, so the services and the repository are resolved only when a project-scope query is
        /// first enumerated.
        /// </summary>
        private readonly Lazy<IEnumerable<ISystemSettingsService>> settingsServices;

        private readonly Lazy<IApplicationSettingsRepository<IApplicationSettingsModel>> settingsRepository;

        private readonly ITagDictionary<SystemTypeEnum> systemTagDictionary;

        private readonly ITagDictionary<ApplicationType> applicationTagDictionary;

        private readonly IFoundDevicePackageCollection foundDevicePackagesCollection;

        public TagFactory(
            Lazy<IEnumerable<ISystemSettingsService>> settingsServices,
            Lazy<IApplicationSettingsRepository<IApplicationSettingsModel>> settingRepository,
            ITagDictionary<SystemTypeEnum> systemTagDictionary,
            ITagDictionary<ApplicationType> applicationTagDictionary,
            IFoundDevicePackageCollection foundDevicePackagesCollection)
        {
            this.settingsRepository = settingRepository;
            this.settingsServices = settingsServices;
            this.systemTagDictionary = systemTagDictionary;
            this.applicationTagDictionary = applicationTagDictionary;
            this.foundDevicePackagesCollection = foundDevicePackagesCollection;
        }

        /// <inheritdoc />
        public IEnumerable<string> GetSystemTagsFromProjectScopeConfiguration()
        {
            // Gives one tag per active system type, and each enumeration of the result queries the
            // settings services again.
            return this.GetAllSupportedSystemTypesFromProjectScopeConfigurations()
                .Select(system => this.systemTagDictionary[system]);
        }

        /// <inheritdoc />
        public IEnumerable<string> GetApplicationTagsFromProjectScopeConfiguration()
        {
            return this.GetAllSupportedApplicationTypesFromProjectScopeConfigurations()
                .Select(application => this.applicationTagDictionary[application]);
        }

        /// <inheritdoc />
        public IEnumerable<string> GetApplicationTagsFromViewType(string viewType)
        {
            // An unknown view type gives an empty sequence.
            return this.GetTypedTagsFromDictionary(ViewApplicationDictionary, this.applicationTagDictionary, viewType);
        }

        /// <inheritdoc />
        public IEnumerable<string> GetSystemTagsFromDevicePackage(string packageId)
        {
            // Gives one tag per sub-device, so two sub-devices of the same system give that tag
            // twice.
            return this.GetTypedTagsFromDevicePackage(
                packageId,
                subDevices => subDevices.Select(sd => this.GetSystemKey(sd.SystemType)),
                this.GetFallbackSystemTagsFromDeviceType);
        }

        /// <inheritdoc />
        public IEnumerable<string> GetApplicationTagsFromDevicePackage(string packageId)
        {
            // Flattens every sub-device's application types into tags, keeping duplicates across
            // sub-devices.
            return this.GetTypedTagsFromDevicePackage(
                packageId,
                subDevices => subDevices.SelectMany(sd => sd.Applications.ApplicationTypes.Select(this.GetApplicationKey)),
                this.GetFallbackApplicationTagsFromDeviceType);
        }

        /// <inheritdoc />
        public IEnumerable<SystemTypeEnum> GetAllSupportedSystemTypesFromProjectScopeConfigurations()
        {
            // Only active system settings contribute, and the same system reported by two services
            // is yielded twice.
            var systems = this.settingsServices.Value.Select(service => service.SystemSettings);
            foreach (var setting in systems)
            {
                if (setting.IsActive)
                {
                    yield return setting.SystemType;
                }
            }
        }

        /// <inheritdoc />
        public IEnumerable<ApplicationType> GetAllSupportedApplicationTypesFromProjectScopeConfigurations()
        {
            var settings = this.settingsRepository.Value.GetApplicationsSettings();
            foreach (var setting in settings)
            {
                // A setting counts only when it is active and its entity name is in
                // ApplicationSettingsDictionary. For example, an active "TimerSettings" yields
                // Timer, while an active unknown name yields nothing.
                if (setting.IsActive && ApplicationSettingsDictionary.ContainsKey(setting.EntityName))
                {
                    yield return ApplicationSettingsDictionary[setting.EntityName];
                }
            }
        }

        /// <summary>
        /// Returns the single system listed for a device type, or Undefined for unknown types. A
        /// null parameter makes ContainsKey throw, unlike GetTypedTagsFromDictionary.
        /// </summary>
        public SystemTypeEnum GetFallbackSystemFromDeviceType(string parameter)
        {
            if (FallbackDeviceSystemDictionary.ContainsKey(parameter))
            {
                return FallbackDeviceSystemDictionary[parameter].Single();
            }

            return SystemTypeEnum.Undefined;
        }

        /// <summary>
        /// The result depends entirely on how the injected system tag dictionary's indexer handles
        /// the value.
        /// </summary>
        public string GetSystemKey(SystemTypeEnum systemType)
        {
            return this.systemTagDictionary[systemType];
        }

        private string GetApplicationKey(ApplicationType applicationType)
        {
            return this.applicationTagDictionary[applicationType];
        }

        /// <summary>
        /// Used by GetSystemTagsFromDevicePackage when sub-devices give no tags; the key is the
        /// package's device type.
        /// </summary>
        private IEnumerable<string> GetFallbackSystemTagsFromDeviceType(string parameter)
        {
            return this.GetTypedTagsFromDictionary(FallbackDeviceSystemDictionary, this.systemTagDictionary, parameter);
        }

        /// <summary>
        /// Looks up the application counterpart by device type; for example, GIBDEVDC01 yields the
        /// DeviceStack and DCS tags.
        /// </summary>
        private IEnumerable<string> GetFallbackApplicationTagsFromDeviceType(string parameter)
        {
            return this.GetTypedTagsFromDictionary(FallbackDeviceApplicationDictionary, this.applicationTagDictionary, parameter);
        }

        private IEnumerable<string> GetTypedTagsFromDictionary<TKey>(
            IDictionary<string, IEnumerable<TKey>> typeDictionary,
            ITagDictionary<TKey> tagDictionary,
            string parameter)
        {
            // A null parameter is treated as an empty string. An unknown key gives an empty list,
            // a key with no types gives only the undefined tag, and otherwise there is one tag per
            // type in table order. For example, TimerScenesAndSequences yields three tags.
            var tags = typeDictionary.ContainsKey(parameter ?? string.Empty)
                ? typeDictionary[parameter ?? string.Empty].Select(key => tagDictionary[key]).ToList()
                : null;

            if (tags == null)
            {
                return new List<string>();
            }

            if (!tags.Any())
            {
                return new List<string> { Resources.ApplicationTagUndefined };
            }

            return tags;
        }

        /// <summary>
        /// An unknown package id gives an empty array. A found package whose sub-devices yield no
        /// tags falls back to the device-type table for its Type.
        /// </summary>
        private IEnumerable<string> GetTypedTagsFromDevicePackage(
            string packageId,
            Func<IEnumerable<IPackageSubDeviceModel>, IEnumerable<string>> getTagFromPackage,
            Func<string, IEnumerable<string>> getTagFromFallback)
        {
            var devicePackage = this.foundDevicePackagesCollection[packageId];

            if (devicePackage != null)
            {
                // ToList materializes once, so the emptiness check and the returned list do not
                // enumerate the sub-devices twice.
                var tags = getTagFromPackage(devicePackage.SubDevices).ToList();

                if (!tags.Any())
                {
                    return getTagFromFallback(devicePackage.Type);
                }

                return tags;
            }

            return new string[0];
        }
    }
}
