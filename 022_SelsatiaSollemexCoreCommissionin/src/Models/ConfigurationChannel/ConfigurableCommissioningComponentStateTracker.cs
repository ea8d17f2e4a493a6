/*
 * Applies device (GDS) reports to the matching commissioning component, found by comparing URNs.
 * ApplyStateFromGds resets the component's progress and updates its matching configuration state
 * entry. It saves the device commissioning state through a new repository only when that update
 * reports a change. ApplyProgressFromGds parses the reported progress text and passes the number
 * to the component. Neither method throws when no component matches; each logs the miss and
 * returns.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Models.ConfigurationChannel
{
    using System.Globalization;
    using System.Linq;
    using Interfaces;
    using log4net;
    using Universal.Logging;
    using GdsResponseHandling;
    using ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DevicePackage;
    using Universal;
    using System.Collections.Generic;
    using System;
using Core.Contracts.Components;
using ConfigurationServiceClient.Contracts.DeferredEventing;

    internal class ConfigurableCommissioningComponentStateTracker : GdsConfigureChannelProviderBase, IConfigurableCommissioningComponentStateTracker
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ConfigurableCommissioningComponentStateTracker));
        private readonly IRepositoryFactory repositoryFactory;

        public ConfigurableCommissioningComponentStateTracker(IProjectDevicePackageCollection devicePackageInformationCollection, IRepositoryFactory repositoryFactory) : base(devicePackageInformationCollection)
        {
            this.repositoryFactory = repositoryFactory;
        }

        public void ApplyStateFromGds(IConfigurationResult gdsComponentState, IEnumerable<IConfigurableCommissioningComponent> configurableCommissioningComponents, string devicePackageId)
        {
            // A null component collection gives null here and ends in the fatal log. When several
            // components share a URN, only the first one is used.
            var configurableCommissioningComponent = configurableCommissioningComponents?.FirstOrDefault(c => gdsComponentState.Urn == c.GetUrn());
            if (configurableCommissioningComponent != null)
            {
                // Progress is cleared on every state report, even when no state entry matches or
                // nothing changed.
                configurableCommissioningComponent.ResetProgress();
                // The state entry is chosen by ComponentId equal to the component's Details.Id.Id.
                // A missing entry gives null, which is not true, so nothing is saved. The V1
                // result's Update always returns true. The V2 result's Update returns true only
                // when State or Classification differ.
                if (configurableCommissioningComponent.DeviceCommissioningState.ComponentConfigurationStates.FirstOrDefault(s => s.ComponentId == configurableCommissioningComponent.Details.Id.Id)?.Update(gdsComponentState) == true)
                {
                    // A new repository is created for each save and disposed right after
                    // SaveChanges.
                    using (var repository = repositoryFactory.CreateRepository())
                    {
                        repository.Update(configurableCommissioningComponent.DeviceCommissioningState);
                        repository.SaveChanges();
                    }
                }
                Log.Debug($"CONFIGURING: Updated {configurableCommissioningComponent}");
            }
            else
            {
                Log.Fatal($"CONFIGURING: unable to find ConfigurableCommissioningComponent for {gdsComponentState} by urn {gdsComponentState?.Urn}");
            }
        }

        public void ApplyProgressFromGds(IGdsCurrentComponent gdsCurrentComponent, IEnumerable<IConfigurableCommissioningComponent> configurableCommissioningComponents)
        {
            // The component collection is not null-checked here. A null current component compares
            // its URN as null.
            var equalConfigurableCommissioningComponent = configurableCommissioningComponents.FirstOrDefault(ccc => gdsCurrentComponent?.Urn == ccc.GetUrn());
            if (equalConfigurableCommissioningComponent != null)
            {
                // Parsing uses the invariant culture, so "42.5" gives 42.5 on any machine locale.
                // A null or non-numeric value fails and only logs a warning.
                if (double.TryParse(gdsCurrentComponent.Progress, NumberStyles.Number, CultureInfo.InvariantCulture, out var progress))
                {
                    equalConfigurableCommissioningComponent.UpdateProgress(progress);
                }
                else
                {
                    Log.Warn("unable to parse progress value from datapoint 'Current-Component' response");
                }
            }
            else
            {
                Log.Warn("unable to find component with urn '" + gdsCurrentComponent?.Urn + "' from 'Current-Component' response");
            }
        }
    }
}
