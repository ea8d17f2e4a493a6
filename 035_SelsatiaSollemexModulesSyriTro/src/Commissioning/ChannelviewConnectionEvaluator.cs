/*
 * Builds actuator-to-sensor connection records for the channel views of the currently opened
 * project. The channel views are split into plain consumers and sensor-grouping representations,
 * based on a visualization parameter. For a consumer, the first actuator among its associated
 * channels and channel mappings is paired with each of its sensors. For a grouping, the path runs
 * from the grouping channel to its hosting component, then through slot definitions to the
 * sensor's singleton channel, then to the views consuming that channel and their actuators. A pair
 * yields a record only when actuator and sensor share an equal mapping; otherwise it is logged and
 * skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Commissioning;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using log4net;

namespace Selsatia.Sollemex.Modules.SyriTro.Commissioning
{
    public class ChannelviewConnectionEvaluator : IConnectionEvaluator
    {
        /// <summary>
        /// Provides the open project whose channel views are evaluated; when no project is open,
        /// nothing is collected.
        /// </summary>
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IObvobexSensorVisualizationParameterReadOnlyInvestigator obvobexSensorVisualizationParameterReadOnlyInvestigator;
        private readonly IDualTecInformationService dualTecInformationService;

        /// <summary>
        /// Stores the three services as given, without null checks, so a missing service fails only
        /// when a method first uses it.
        /// </summary>
        public ChannelviewConnectionEvaluator(
            ICurrentProjectProvider currentProjectProvider,
            IObvobexSensorVisualizationParameterReadOnlyInvestigator obvobexSensorVisualizationParameterReadOnlyInvestigator,
            IDualTecInformationService dualTecInformationService)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.obvobexSensorVisualizationParameterReadOnlyInvestigator = obvobexSensorVisualizationParameterReadOnlyInvestigator;
            this.dualTecInformationService = dualTecInformationService;
        }

        public IEnumerable<IConnectionInformation> CollectConnectionInformation(IRepository repository)
        {
            // Materialized once so the split below does not enumerate the repository query twice;
            // null when no project is open or the collection is null.
            var channelviews = GetConsumers(repository)?.ToArray();
            // A false result means the project has no channel views, which ends in the empty array
            // below.
            if (channelviews != null &&
                TryCollectChannelviews(
                    out var consumers,
                    out var groupingSensorRepresentativeChannelviews,
                    channelviews)
            ) {
                // ToArray forces the iterator methods to run here, so all service calls and debug
                // logging happen before the result is returned.
                var consumerConnectionInformation =
                    consumers
                        .SelectMany(consumer => GetConsumerConnectionInformation(repository, consumer))
                        .ToArray();
                var groupingConnectionInformation =
                    groupingSensorRepresentativeChannelviews
                        .SelectMany(group => GetGroupingVisualizationConnectionInformation(repository, group))
                        .ToArray();
                if (consumerConnectionInformation != null &&
                    groupingConnectionInformation != null) {
                    return consumerConnectionInformation.Concat(groupingConnectionInformation);
                }
            }
            return Array.Empty<IConnectionInformation>();
        }

        private IEnumerable<IChannelviewModel> GetConsumers(IRepository repository)
        {
            var currentProject = currentProjectProvider.GetCurrentOpenedProject();
            return currentProject == null
                ? null
                : repository.GetChildCollection<IChannelviewModel>(
                    currentProject,
                    QualifiedName.ChannelViews);
        }

        /// <summary>
        /// Divides the given channel views in consumers and grouping sensor representative visualizations.
        /// </summary>
        /// <param name="consumers">The found consumers. Will never be null.</param>
        /// <param name="groupingVisualizations">The grouping sensor representative visualizations. May be empty but never null.</param>
        /// <param name="channelViews">The channel views to be analysed.</param>
        /// <returns>True, if any result has been found.</returns>
        private bool TryCollectChannelviews(
            out ICollection<IChannelviewModel> consumers,
            out ICollection<IChannelviewModel> groupingVisualizations,
            params IChannelviewModel[] channelViews)
        {
            // Both lists are created before the loop so the out parameters are non-null even for
            // an empty input array.
            consumers = new List<IChannelviewModel>();
            groupingVisualizations = new List<IChannelviewModel>();
            foreach (var channelview in channelViews) {
                // Each view lands in exactly one list; for example, three views where only the
                // second reports the sensor-representation flag give two consumers and one
                // grouping.
                if (IsSensorRepresentation(channelview)) {
                    groupingVisualizations.Add(channelview);
                }
                else {
                    consumers.Add(channelview);
                }
            }
            return consumers.Any() || groupingVisualizations.Any();
        }

        /// <summary>
        /// Checks if the given channel view is an sensor grouping representation.
        /// </summary>
        /// <param name="channelviewModel">The channel view to be checked.</param>
        /// <returns>True if channel view is a sensor representation. False in all other cases.</returns>
        private bool IsSensorRepresentation(IChannelviewModel channelviewModel)
        {
            // A view that is not a parameter host, has no such parameter, or has a null or false
            // value counts as a consumer.
            return channelviewModel is IParameterHostBaseModel parameterHost &&
                   obvobexSensorVisualizationParameterReadOnlyInvestigator.GetIsSensorRepresentation(parameterHost)
                       ?.Value
                   == true;
        }

        private IEnumerable<IConnectionInformation> GetConsumerConnectionInformation(
            IRepository repository,
            IChannelviewModel consumer)
        {
            var connectedChannels =
                GetConnectedChannels(repository, consumer)?
                    .ToArray();
            if (connectedChannels == null) {
                return Array.Empty<IConnectionInformation>();
            }
            // The array is passed as the params argument, so the service receives channels and
            // mappings together.
            return GetConsumerChannelsConnectionInformation(consumer, connectedChannels);
        }

        private IEnumerable<IChannelConnectorConnectable> GetConnectedChannels(IRepository repository, IChannelviewModel consumer)
        {
            // A null association is treated as no channels, so this method itself never returns
            // null.
            var standardChannels =
                (repository
                     .GetAssociatedEntities<IChannelModel>(
                         consumer,
                         QualifiedName.Channels)
                     ?.ToArray()
                 ?? Array.Empty<IChannelModel>());
            var mappingChannels =
                (repository
                     .GetAssociatedEntities<IChannelMappingModel>(consumer, QualifiedName.ChannelMappings)
                     ?.ToArray()
                 ?? Array.Empty<IChannelMappingModel>());
            // Plain channels come first, then channel mappings, both exposed through the common
            // connectable interface the information service accepts.
            return standardChannels
                .Cast<IChannelConnectorConnectable>()
                .Concat(mappingChannels);
        }

        private IEnumerable<IConnectionInformation> GetConsumerChannelsConnectionInformation(
            IChannelviewModel consumer,
            params IChannelConnectorConnectable[] channels)
        {
            // Both actuator and sensor information must be non-null; if the service returns null
            // for either, the iterator yields nothing.
            var actuatorChannels = dualTecInformationService.GetActuatorInformation(channels)?.ToArray();
            if (actuatorChannels != null) {
                var sensorChannels = dualTecInformationService.GetSensorInformation(channels)?.ToArray();
                if (sensorChannels != null) {
                    // Only the first actuator is used; with two actuators and three sensors, at
                    // most three records are built, all from the first actuator.
                    if (actuatorChannels.Length > 1) {
                        Log.Debug(
                            "There are more than one actuator connected to the consumer \"" + consumer.LogicalName + "\".\n" +
                            "Actuator \"" + actuatorChannels.First().Connectable.LogicalName + "\" is taken for the connector creation.");
                    }
                    var actuator = actuatorChannels.FirstOrDefault();
                    if (actuator != null) {
                        foreach (var sensor in sensorChannels) {
                            // A sensor without a shared mapping is logged and skipped rather than
                            // ending the loop.
                            var mapping = FindMostMatchingMapping(actuator, sensor);
                            if (mapping != null) {
                                yield return new ConnectionInformation(actuator, mapping, sensor);
                            }
                            else {
                                Log.Debug("Failed to find matching mapping between actuator \"" + actuator.Connectable.LogicalName + "\" and sensor \"" + sensor.Connectable.LogicalName + "\".");
                            }
                        }
                    }
                }
            }
        }

        private IMappingInformation FindMostMatchingMapping(
            IDualTecChannelInformation actuator,
            IDualTecChannelInformation sensor)
        {
            // Picks the first mapping in the actuator's order that has an equal mapping on the
            // sensor. For example, actuator mappings A, B and sensor mappings B, A give A.
            var linkage =
                actuator
                    .Mappings
                    .FirstOrDefault(actuatorMapping =>
                        sensor.Mappings.Any(sensorMapping => MappingEquals(actuatorMapping, sensorMapping)));
            if (linkage == null) {
                return null;
            }
            // The matched mapping is wrapped for commissioning; null above means the pair is not
            // connected.
            return new CommissioningMappingInformation(linkage);
        }

        /// <summary>
        /// Runs the other way from the consumer path: sensors come from the grouping view,
        /// actuators are found through other views consuming the underlying sensor channel, and
        /// every actuator found is paired, not only the first.
        /// </summary>
        private IEnumerable<ConnectionInformation> GetGroupingVisualizationConnectionInformation(
            IRepository repository,
            IChannelviewModel groupingVisualization)
        {
            var groupedChannels =
                GetConnectedChannels(repository, groupingVisualization)
                    ?.ToArray();
            if (groupedChannels == null) {
                yield break;
            }
            var sensors =
                dualTecInformationService.GetSensorInformation(groupedChannels)
                    ?.ToArray();
            if(sensors == null) {
                yield break;
            }
            foreach (var sensor in sensors) {
                // A null result means some link in the lookup chain was missing; the sensor is
                // skipped with no log entry.
                var connectedActuator = FindActuatorForGrouping(repository, sensor);
                var actuators =
                    connectedActuator
                        ?.ToArray();
                if (actuators == null) {
                    continue;
                }
                foreach (var actuator in actuators) {
                    var mapping = FindMostMatchingMapping(actuator, sensor);
                    if (mapping != null) {
                        yield return new ConnectionInformation(actuator, mapping, sensor);
                    }
                    else {
                        Log.Debug("Failed to find matching mapping between actuator \"" + actuator.Connectable.LogicalName + "\" and sensor \"" + sensor.Connectable.LogicalName + "\".");
                    }
                }
            }
        }

        /// <summary>
        /// Searches actuators that are consuming the given representative sensor grouping visualization.
        /// </summary>
        /// <param name="repository">Current app repository.</param>
        /// <param name="groupingSensorChannel">The consumed sensor visualization.</param>
        /// <returns>The found actuators final channels. Can be casted into <see cref="ChannelModel"/> or <see cref="ChannelMappingModel"/></returns>
        private IEnumerable<IDualTecChannelInformation> FindActuatorForGrouping(
            IRepository repository,
            IDualTecChannelInformation groupingSensorChannel)
        {
            // Only plain channels can be traced; a sensor reached through a channel mapping gives
            // null.
            if (groupingSensorChannel.Connectable is IChannelModel currentGroupingSingletonChannel) {
                var hostingComponent = GetHostingComponent(repository, currentGroupingSingletonChannel);
                if (hostingComponent != null) {
                    // The grouping channel's SlotId is matched against the OverChannelId of slot
                    // channels, and the matching slot channel's Id then identifies the sensor
                    // channel.
                    var sensorSlotId =
                        FindSlotChannelByOverChannelId(hostingComponent.SlotDefinitions, currentGroupingSingletonChannel.SlotId)?.Id;
                    if (sensorSlotId != null) {
                        var sensorSingletonChannel = FindSensorSingletonChannel(repository, hostingComponent, sensorSlotId);
                        if (sensorSingletonChannel != null) {
                            // The views associated with the sensor's singleton channel are the
                            // consumers whose actuators belong to this grouping.
                            var connectedConsumers =
                                FindConnectedConsumers(repository, sensorSingletonChannel)?
                                    .ToArray();
                            if (connectedConsumers != null) {
                                // Distinct removes duplicate actuator entries gathered from
                                // several consumers.
                                return FindConnectedActuators(repository, connectedConsumers)
                                    ?.Distinct();
                            }
                        }
                    }
                }
            }
            return null;
        }

        private IComponentModelBase GetHostingComponent(IRepository repository, IChannelModel groupingChannel)
        {
            // A component parent is preferred; a sub-component parent is the fallback, and null
            // results when neither exists.
            return repository.GetParent<IComponentModel>(groupingChannel) ??
                   (IComponentModelBase)repository.GetParent<ISubComponentModel>(groupingChannel);
        }

        private ISlotChannelModel FindSlotChannelByOverChannelId(
            ISlotDefinitionsModel slotDefinitions,
            string overChannelId)
        {
            // Null propagation at each step makes a missing definition, no matching slot, or no
            // matching slot channel all return null. Only the first matching slot is searched for
            // the channel.
            return slotDefinitions
                ?.FindSlots(slot => SlotContainsChannelWithOverChannelId(slot, overChannelId))
                ?.ToArray()
                ?.FirstOrDefault()
                ?.SlotChannels
                ?.FirstOrDefault(channel => SlotChannelHasOverChannelId(channel, overChannelId));
        }

        private bool SlotContainsChannelWithOverChannelId(
            ISlotModelBase slot,
            string slotId)
        {
            return slot
                .SlotChannels
                .Any(channel => SlotChannelHasOverChannelId(channel, slotId));
        }

        private bool SlotChannelHasOverChannelId(ISlotChannelModel slotChannel, string slotId)
        {
            // A slot channel without a create function or OverChannelId never matches.
            return slotChannel
                .CreateFunction
                ?.OverChannelId
                ?.Equals(slotId) == true;
        }

        private IChannelModel FindSensorSingletonChannel(
            IRepository repository,
            IComponentModelBase sensorComponent,
            string channelSlotId)
        {
            var childChannels =
                repository
                    .GetChildCollection<IChannelModel>(
                        sensorComponent,
                        QualifiedName.Channels)
                    ?.ToArray();
            // Returns the first child channel whose SlotId equals the slot channel Id; channels
            // without a SlotId are ignored.
            return childChannels
                ?.FirstOrDefault(channel =>
                    channel.SlotId?.Equals(channelSlotId) == true);
        }

        private IEnumerable<IChannelviewModel> FindConnectedConsumers(IRepository repository,
            IChannelModel singletonSensorChannel)
        {
            // Uses the same channel-view association as consumers, read from the channel side.
            return repository.GetAssociatedEntities<IChannelviewModel>(
                singletonSensorChannel,
                QualifiedName.ChannelViews);
        }

        private IEnumerable<IDualTecChannelInformation> FindConnectedActuators(
            IRepository repository,
            params IChannelviewModel[] consumers)
        {
            // Channels shared by several consumers are de-duplicated before the service is asked
            // for actuator information.
            var channels = consumers.SelectMany(consumer => GetConnectedChannels(repository, consumer))
                                    .Distinct()
                                    .ToArray();
            if (channels == null) {
                return null;
            }
            return dualTecInformationService.GetActuatorInformation(channels)?.Distinct();
        }

        /// <summary>
        /// Two mappings are equal only when all five URN fields compare equal with ==; this defines
        /// which actuator-sensor pairs count as linked.
        /// </summary>
        private static readonly Func<IPackageDualTecMapping, IPackageDualTecMapping, bool> MappingEquals =
            (first, second) =>
                first.FunctionUrn == second.FunctionUrn &&
                first.ActuatorChannelUrn == second.ActuatorChannelUrn &&
                first.ActuatorStyleUrn == second.ActuatorStyleUrn &&
                first.SensorChannelUrn == second.SensorChannelUrn &&
                first.SensorStyleUrn == second.SensorStyleUrn;

        /// <summary>
        /// Shared static logger used for the debug messages about skipped actuators and unmatched
        /// pairs.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ChannelviewConnectionEvaluator));
    }
}
