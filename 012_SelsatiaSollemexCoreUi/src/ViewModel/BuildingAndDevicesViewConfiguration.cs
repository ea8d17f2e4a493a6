/*
 * Sets which tabs and columns the building-and-devices view shows, based on the project scope
 * configurations that the injected tag factory returns. Configure is the entry point. It first
 * reconciles the Systems collection in place, then loads the supported application types and tags,
 * and finally sets each Show flag from whether a given application type is present. The scalar
 * properties are stored through the base class Get and Set. Systems is backed by a field whose
 * collection instance is never replaced, so bindings to it stay attached across repeated Configure
 * calls.
 */
using Selsatia.Sollemex.Universal.Collections;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;

namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    public class BuildingAndDevicesViewConfiguration : ViewConfigurationBase, IBuildingAndDevicesViewConfiguration
    {
        private readonly ITagFactory tagFactory;

        private SelsatiaObservableCollection<SystemTypeEnum> systems = new SelsatiaObservableCollection<SystemTypeEnum>();

        public BuildingAndDevicesViewConfiguration(ITagFactory tagFactory,
            IApplicationSettingsRepository<IApplicationSettingsModel> settingsRepository,
            IEventAggregator eventAggregator) : base(settingsRepository, eventAggregator)
        {
            this.tagFactory = tagFactory;
        }

        public bool ShowFunctionsTab
        {
            get => this.Get<bool>();
            private set => this.Set(value);
        }

        public bool ShowSecurityAreas
        {
            get => this.Get<bool>();
            private set => this.Set(value);
        }

        public bool ShowDcsLines
        {
            get => this.Get<bool>();
            private set => this.Set(value);
        }

        public bool ShowHardwareId
        {
            get => this.Get<bool>();
            private set => this.Set(value);
        }

        public IObservableCollection<SystemTypeEnum> Systems
        {
            get { return this.systems; }
        }

        public IEnumerable<ApplicationType> Applications
        {
            get => this.Get<IEnumerable<ApplicationType>>();
            private set => this.Set(value);
        }

        public IEnumerable<string> TagList
        {
            get => this.Get<IEnumerable<string>>();
            set => this.Set(value);
        }

        public bool ContainsSystem(SystemTypeEnum systemType)
        {
            return this.Systems.Contains(systemType);
        }

        public override void Configure(string context = "")
        {
            this.SyncSystemsWithCurrentConfig();

            // Materialised once, so the four Contains checks below run against a fixed list and do
            // not query the factory again.
            this.Applications = this.tagFactory.GetAllSupportedApplicationTypesFromProjectScopeConfigurations()
                .ToList();
            this.TagList = this.tagFactory.GetApplicationTagsFromProjectScopeConfiguration();

            this.ShowFunctionsTab = this.Applications.Contains(ApplicationType.Functions);
            this.ShowSecurityAreas = this.Applications.Contains(ApplicationType.Alarm);
            // The Alarm application type drives both ShowSecurityAreas and ShowHardwareId. Their
            // setters are private and set only here, so the two always match after Configure.
            this.ShowHardwareId = this.Applications.Contains(ApplicationType.Alarm);
            this.ShowDcsLines = this.Applications.Contains(ApplicationType.DCS);
        }

        /// <summary>
        /// Brings systems into line with the configured system types by adding missing entries and
        /// removing extra ones, without replacing the collection. For example, current {A, B} and
        /// configured {B, C} give C to add and A to remove. After AddRange the collection is {A, B,
        /// C}, and after RemoveRange it is {B, C}; entries that stay keep their order.
        /// </summary>
        private void SyncSystemsWithCurrentConfig()
        {
            // Materialised, so the second loop's Contains checks a stable list.
            var systemsFromConfig = this.tagFactory.GetAllSupportedSystemTypesFromProjectScopeConfigurations()
                .ToList();

            IList<SystemTypeEnum> systemsToAdd = new List<SystemTypeEnum>();
            foreach (var systemFromConfig in systemsFromConfig)
            {
                if (!this.systems.Contains(systemFromConfig))
                {
                    systemsToAdd.Add(systemFromConfig);
                }
            }

            // Both difference lists are built before either is applied, so systems is not modified
            // while this loop enumerates it.
            IList<SystemTypeEnum> systemsToRemove = new List<SystemTypeEnum>();
            foreach (var systemFromSystemsConfig in this.systems)
            {
                if (!systemsFromConfig.Contains(systemFromSystemsConfig))
                {
                    systemsToRemove.Add(systemFromSystemsConfig);
                }
            }

            this.systems.AddRange(systemsToAdd);
            this.systems.RemoveRange(systemsToRemove);
        }
    }
}
