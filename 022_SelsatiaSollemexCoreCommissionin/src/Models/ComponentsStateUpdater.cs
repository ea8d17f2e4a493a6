/*
 * Refreshes the configuration state of a device's commissioning components from the device. It
 * reads the per-component results and applies each one to the component with the same URN, taken
 * from a dictionary supplied at construction. Once every result is final, it saves all components
 * through a new repository. Finally it publishes a sub-state event, when an overall state could be
 * read, and a progress event with counts of finished and involved components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Commissioning.Models.Events;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using Prism.Events;

namespace Selsatia.Sollemex.Core.Commissioning.Models
{
    internal class ComponentsStateUpdater : IComponentsConfigurationStateUpdater
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ComponentsStateUpdater));
        private readonly IDictionary<string, IConfigurableCommissioningComponent> configurableCommissioningItems;
        private readonly IConfigurationStateRetriever configurationStateRetriever;
        private readonly IPhysicalDeviceModel physicalDeviceModel;
        private readonly IEventAggregator eventAggregator;
        private readonly IRepositoryFactory repositoryFactory;

        public ComponentsStateUpdater(IConfigurationStateRetriever configurationStateRetriever,
            IDictionary<string, IConfigurableCommissioningComponent> components,
            IPhysicalDeviceModel physicalDeviceModel,
            IEventAggregator eventAggregator,
            IRepositoryFactory repositoryFactory)
        {
            this.eventAggregator = eventAggregator;
            this.repositoryFactory = repositoryFactory;
            configurableCommissioningItems = components;
            this.physicalDeviceModel = physicalDeviceModel;
            this.configurationStateRetriever = configurationStateRetriever;
        }

        public async Task Update()
        {
            // ToArray materializes the results once because they are enumerated several times
            // below; when retrieval fails this is an empty array.
            var gdsComponentStates = (await configurationStateRetriever.GetComponentStates(physicalDeviceModel).ConfigureAwait(false)).ToArray();

            foreach (var configurationResult in gdsComponentStates)
            {
                // Results whose URN matches no component are skipped, and a component whose
                // GetConfigurationState returns null is left unchanged.
                if (configurableCommissioningItems.ContainsKey(configurationResult.Urn))
                {
                    var componentConfigurationState = configurableCommissioningItems[configurationResult.Urn].GetConfigurationState();
                    componentConfigurationState?.Update(configurationResult);
                }
            }

            // Counts every result that is not Waiting, including one whose StateEnum is null,
            // whereas ConfigurationFinished accepts only Success, Skipped and Error; for results
            // Success, Waiting and Error this gives 2 finished of 3 involved.
            var amountOfFinishedConfigurations = gdsComponentStates.Count(c => !ComponentResultStates.Waiting.Equals(c.StateEnum));
            var amountOfInvolvedComponents = gdsComponentStates.Count();

            // Save results of the configuration if the configuration has been finished.
            if (ConfigurationFinished(gdsComponentStates))
            {
                // An empty result list also counts as finished because 0 equals 0, so a failed
                // retrieval leads to this save as well; every component in the dictionary is
                // written, not only those that appeared in the results.
                using (var repository = repositoryFactory.CreateRepository())
                {
                    foreach (var configurableCommissioningComponent in configurableCommissioningItems.Values)
                    {
                        repository.Update(configurableCommissioningComponent.DeviceCommissioningState);
                    }

                    repository.SaveChanges(false);
                }
            }

            Log.Debug($"There are {amountOfFinishedConfigurations} not waiting components and a total of {amountOfInvolvedComponents} components");

            var componentResultStates = gdsComponentStates.Select(state => state.State).ToArray();
            var configurationState = await configurationStateRetriever.GetConfigurationState(physicalDeviceModel).ConfigureAwait(false);
            // GetConfigurationState returns an empty string when the read fails, so the sub-state
            // event is published only when a state was actually read.
            if (!string.IsNullOrEmpty(configurationState))
            {
                eventAggregator.GetEvent<ComponentsSubStateChangedEvent>()?.Publish(new ComponentsSubStateChangedEventArgs(
                    physicalDeviceModel, componentResultStates, configurationState));
            }

            // Published on every call, even with zero involved components, carrying the counts
            // computed above.
            eventAggregator.GetEvent<AppliedAllComponentStateChangesFromGdsResponseEvent>()?.Publish(new AppliedAllComponentStateChangesFromGdsResponseArgs(
                amountOfFinishedConfigurations, amountOfInvolvedComponents, physicalDeviceModel));
        }

        /// <summary>
        /// True only when every result is Success, Skipped or Error; params lets the array be
        /// passed directly.
        /// </summary>
        private bool ConfigurationFinished(params IConfigurationResult[] gdsComponentStates)
        {
            return gdsComponentStates.Count() == gdsComponentStates.Count(c => IsFinished(c.StateEnum));
        }

        private bool IsFinished(ComponentResultStates? state)
        {
            switch (state)
            {
                case ComponentResultStates.Success:
                case ComponentResultStates.Skipped:
                case ComponentResultStates.Error:
                    return true;
            }

            return false;
        }
    }
}
