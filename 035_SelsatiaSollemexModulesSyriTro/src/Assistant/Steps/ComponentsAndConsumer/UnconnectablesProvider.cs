/*
 * Finds actuator components and consumer functions in the project that have no possible partner on
 * the other side. Components of all physical devices are grouped by type URN, each group recording
 * the consumer identifiers its slots support. Channel functions are grouped by function URN,
 * channel type URN and channel type id. Every component group is tested against every consumer
 * group. The members of groups that matched nothing are returned, together with a flag telling
 * whether any component channel is a sensor. One repository from the factory is used for the whole
 * check and disposed at its end.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentsAndConsumer {
    using System.Collections.Generic;
    using System.Linq;
    using Sollemex.ConfigurationServiceClient.Contracts;
    using Sollemex.Core.Contracts.Components;
    using Sollemex.Core.Contracts.Device;
    using Sollemex.Core.Contracts.SlotDefinitions;
    using Sollemex.Modules.SyriTro.Contracts.Services;
    using Sollemex.Modules.Visualization.Contracts.Service;
    using Sollemex.Core.Contracts.Channel;
    using Sollemex.Core.Contracts.Parameter;

    internal class UnconnectablesProvider : IUnconnectablesProvider {
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IComponentService componentService;
        private readonly IFunctionService functionService;
        private readonly IDualTecInformationService dualTecInformationService;
        private readonly IObvobexSensorVisualizationParameterReadOnlyInvestigator obvobexSensorVisualizationParameterReadOnlyInvestigator;

        public UnconnectablesProvider(IRepositoryFactory repositoryFactory,
                                      IDevicesCollectionProvider devicesCollectionProvider,
                                      IComponentService componentService,
                                      IFunctionService functionService,
                                      IDualTecInformationService dualTecInformationService,
                                      IObvobexSensorVisualizationParameterReadOnlyInvestigator obvobexSensorVisualizationParameterReadOnlyInvestigator) {
            this.repositoryFactory = repositoryFactory;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.componentService = componentService;
            this.functionService = functionService;
            this.dualTecInformationService = dualTecInformationService;
            this.obvobexSensorVisualizationParameterReadOnlyInvestigator = obvobexSensorVisualizationParameterReadOnlyInvestigator;
        }

        /// <summary>
        /// The optional repository is passed to the factory, and every device, component and
        /// channel query below goes through the repository it returns.
        /// </summary>
        public IUnconnectablesResult ValidateConnections(IRepository repository = null) {
            using (var repo = this.repositoryFactory.CreateRepository(repository)) {
                var componentResult = this.CollectComponents(repo);
                if (componentResult != null) {
                    // Materialized once because the consumer groups are enumerated for each
                    // actuator type and again for the result.
                    var consumers = this.CollectConsumers().ToArray();

                    if (consumers != null) {
                        // ComponentType and ConsumerType do not override equality, so these sets
                        // track group objects by reference; each group exists once.
                        var foundComponents = new HashSet<ComponentType>();
                        var foundConsumers = new HashSet<ConsumerType>();

                        // A single matching identifier marks both the actuator type and the
                        // consumer group as found. For example, an actuator supporting (F1, U1,
                        // "a") against groups (F1, U1, "a") and (F2, U2, "b") marks the first
                        // group, while the second group's channels end up reported.
                        foreach (var actuator in componentResult.Actuators) {
                            foreach (var consumerType in consumers) {
                                if (actuator.ConnectableConsumer.Any(cnsmr => this.ConsumerMatches(cnsmr, consumerType))) {
                                    foundComponents.Add(actuator);
                                    foundConsumers.Add(consumerType);
                                }
                            }
                        }

                        // Sets collapse duplicate models. Only groups never matched contribute
                        // their members.
                        var actuators = new HashSet<IComponentModel>();
                        var consumersResult = new HashSet<IChannelviewModel>();
                        foreach (var actuator in componentResult.Actuators) {
                            if (!foundComponents.Contains(actuator)) {
                                foreach (var component in actuator.Components) {
                                    actuators.Add(component);
                                }
                            }
                        }

                        foreach (var consumer in consumers) {
                            if (!foundConsumers.Contains(consumer)) {
                                foreach (var consumerComponent in consumer.Consumers) {
                                    consumersResult.Add(consumerComponent);
                                }
                            }
                        }

                        // ContainsSensor is passed through unchanged, independent of any matching.
                        return new UnconnectablesResult() {
                            Actuators = actuators,
                            Consumers = consumersResult,
                            ContainsSensor = componentResult.ContainsSensor
                        };
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// The function URN must always agree. If either side has a blank channel type id, the
        /// channel type URNs decide. Otherwise only the ids are compared and the URNs are ignored.
        /// So (F, U1, "a") matches (F, U2, "a"), and (F, U1, "") matches (F, U1, "x").
        /// </summary>
        private bool ConsumerMatches(ConsumerIdentifier supportedConsumer, ConsumerIdentifier availableConsumer) {

            if (!supportedConsumer.FunctionTypeUrn.Equals(availableConsumer.FunctionTypeUrn)) {
                return false;
            }

            if (string.IsNullOrWhiteSpace(supportedConsumer.ChannelTypeId) || string.IsNullOrWhiteSpace(availableConsumer.ChannelTypeId)) {
                return supportedConsumer.ChannelTypeUrn.Equals(availableConsumer.ChannelTypeUrn);
            }

            return supportedConsumer.ChannelTypeId.Equals(availableConsumer.ChannelTypeId);
        }

        /// <summary>
        /// Walks physical devices, then their sub-devices, then their components, all through the
        /// given repository.
        /// </summary>
        private ComponentsResult CollectComponents(IRepository repository) {
            var result = new ComponentsResult();
            foreach (var device in this.devicesCollectionProvider.GetAllPhysicalDevices()) {
                foreach (var subDevice in this.devicesCollectionProvider.GetSubDevices<ISubDeviceModel>(device, repository)) {
                    foreach (var component in this.componentService.GetComponents(subDevice, repository)) {
                        // Channel lookups for the sensor check stop once one sensor has been
                        // found. A null channel list counts as no sensor.
                        if (!result.ContainsSensor) {
                            var channels = this.componentService.GetChannels(component, repository);
                            if (channels?.Where(this.dualTecInformationService.IsSensor).Any() == true) {
                                result.ContainsSensor = true;
                            }
                        }

                        // Components without slots are skipped here, though they were still
                        // checked for sensors above.
                        var slots = component.SlotDefinitions?.FindSlots()?.ToArray();
                        if (slots != null && slots.Any()) {
                            // The first component of a type URN that yields supported consumers
                            // defines the group. Later components of that type are only added to
                            // it, and their slots are not read. If the first component's slots
                            // yield nothing, no group is created, so the next component of that
                            // type is examined again.
                            var actuator =
                                result.Actuators.FirstOrDefault(entry => entry.TypeUrn.Equals(component.TypeUrn));
                            if (actuator != null) {
                                actuator.Components.Add(component);
                            } else {
                                var consumers = this.CollectSupportedConsumer(slots)?.ToArray();
                                if (consumers != null && consumers.Any()) {
                                    var competeNew = new ComponentType() {TypeUrn = component.TypeUrn, ConnectableConsumer = consumers};
                                    competeNew.Components.Add(component);
                                    result.Actuators.Add(competeNew);
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gathers the distinct (function URN, channel type URN, function id) triples across all
        /// slots and their channels. The function id is stored as ChannelTypeId so it can be
        /// compared with consumer channel type ids. string.Equals treats two null ids as equal.
        /// </summary>
        private IEnumerable<ConsumerIdentifier> CollectSupportedConsumer(params ISlotModelBase[] slots) {
            IList<ConsumerIdentifier> result = new List<ConsumerIdentifier>();
            foreach (var slot in slots) {
                foreach (var consumer in slot.SlotChannels) {
                    foreach (var supportedFunction in consumer.SupportedFunctions) {
                        if (!result.Any(entry => entry.FunctionTypeUrn.Equals(supportedFunction.FunctionUrn)
                                                 && entry.ChannelTypeUrn.Equals(supportedFunction.ChannelTypeUrn)
                                                 && string.Equals(entry.ChannelTypeId, supportedFunction.FunctionId))) {
                            result.Add(new ConsumerIdentifier() {
                                            FunctionTypeUrn = supportedFunction.FunctionUrn,
                                            ChannelTypeUrn = supportedFunction.ChannelTypeUrn,
                                            ChannelTypeId = supportedFunction.FunctionId
                                        });
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// A null function list is treated as empty. Only IChannelviewModel functions are
        /// considered. Visualization functions are excluded, and so are functions that are both
        /// Multiple in assignment type and SelectiveMultiple in selection; a function with just one
        /// of these stays. Remaining functions sharing URN, channel type URN and channel type id
        /// are grouped.
        /// </summary>
        private IEnumerable<ConsumerType> CollectConsumers() {
            IList<ConsumerType> result = new List<ConsumerType>();
            var functions = this.functionService.GetFunctions()?.OfType<IChannelviewModel>() ?? new IChannelviewModel[]{};

            foreach (var consumer in functions) {
                if (!this.IsVisualization(consumer) && (consumer.AssignmentType != DataAssignmentType.Multiple || consumer.AssignmentSelection != DataAssignmentSelection.SelectiveMultiple)) {
                    var found = result.FirstOrDefault(entry => entry.FunctionTypeUrn.Equals(consumer.Urn)
                                                               && entry.ChannelTypeUrn.Equals(consumer.ChannelTypeUrn)
                                                               && string.Equals(entry.ChannelTypeId, consumer.ChannelTypeId));
                    if (found != null) {
                        found.Consumers.Add(consumer);
                    } else {
                        var consumerResult = new ConsumerType() {
                            FunctionTypeUrn = consumer.Urn,
                            ChannelTypeUrn = consumer.ChannelTypeUrn,
                            ChannelTypeId = consumer.ChannelTypeId
                        };
                        consumerResult.Consumers.Add(consumer);
                        result.Add(consumerResult);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Only parameter hosts can be sensor representations. A missing investigator result counts
        /// as false.
        /// </summary>
        private bool IsVisualization(IChannelviewModel consumer) {
            if (consumer is IParameterHostBaseModel phm) {
                return this.obvobexSensorVisualizationParameterReadOnlyInvestigator.GetIsSensorRepresentation(phm)?.Value ?? false;
            }

            return false;
        }

        /// <summary>
        /// Key shared by both sides of the match. On the actuator side ChannelTypeId holds the slot
        /// function id.
        /// </summary>
        private class ConsumerIdentifier {
            public string FunctionTypeUrn { get; set; }
            public string ChannelTypeUrn { get; set; }
            public string ChannelTypeId { get; set; }
        }

        /// <summary>
        /// ContainsSensor is set by any component's channel, including components that never join
        /// an actuator group.
        /// </summary>
        private class ComponentsResult
        {
            public bool ContainsSensor { get; set; }
            public ICollection<ComponentType> Actuators { get; } = new List<ComponentType>();
        }

        /// <summary>
        /// All collected components sharing TypeUrn, with the consumer identifiers taken from the
        /// first one that had any.
        /// </summary>
        private class ComponentType
        {
            public string TypeUrn { get; set; }
            public IEnumerable<ConsumerIdentifier> ConnectableConsumer { get; set; }
            public ICollection<IComponentModel> Components { get; } = new List<IComponentModel>();
        }

        /// <summary>
        /// Consumer functions sharing one identifier triple.
        /// </summary>
        private class ConsumerType : ConsumerIdentifier
        {
            public ICollection<IChannelviewModel> Consumers { get; } = new List<IChannelviewModel>();
        }

    }
}
