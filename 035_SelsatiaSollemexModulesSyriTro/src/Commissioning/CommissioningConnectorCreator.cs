/*
 * Rebuilds the channel connectors of the current project from scratch. It first strips the
 * channel-connector associations from every connectable service object and deletes the project's
 * existing connectors, then asks every connection evaluator for connection information.
 * Command-sensor connections are grouped per sensor and mapping, then merged into connectors that
 * share the same actuator set; status-sensor connections are grouped per actuator and mapping,
 * then merged into connectors that share the same sensor set. Each planned connector is created in
 * the repository under a logical name unique within the run, and its sensors are connected to it.
 * CreateConnectors is an iterator, so none of this runs until the caller enumerates the returned
 * messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Commissioning;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using Ict = Selsatia.Sollemex.Universal.Types.QualifiedName;

namespace Selsatia.Sollemex.Modules.SyriTro.Commissioning
{
    /// <summary>
    /// Keeps no per-run state in fields; the name set and the aggregation lists are local to each
    /// CreateConnectors call, so one instance can be reused across runs.
    /// </summary>
    public class CommissioningConnectorCreator : ICommissioningConnectorCreator
    {
        /// <summary>
        /// Shared by all instances; the only message logged here is the debug line after clearing.
        /// </summary>
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(CommissioningConnectorCreator));

        private readonly ICurrentProjectProvider currentProjectProvider;
        /// <summary>
        /// Every evaluator contributes, and the sequence is enumerated again on each
        /// CreateConnectors call.
        /// </summary>
        private readonly IEnumerable<IConnectionEvaluator> connectorEvaluators;
        private readonly IChannelConnectorOperationsService channelConnectorOperationsService;
        /// <summary>
        /// Used only to derive the logical name each new connector receives.
        /// </summary>
        private readonly IPropertyValidator nameValidator;

        public CommissioningConnectorCreator(
            ICurrentProjectProvider currentProjectProvider,
            IEnumerable<IConnectionEvaluator> connectorEvaluators,
            IChannelConnectorOperationsService channelConnectorOperationsService,
            IPropertyValidator nameValidator)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.connectorEvaluators = connectorEvaluators;
            this.channelConnectorOperationsService = channelConnectorOperationsService;
            this.nameValidator = nameValidator;
        }

        /// <summary>
        /// Because of yield, clearing, evaluation and creation happen only while the result is
        /// enumerated; a caller that stops after the first message leaves the remaining connectors
        /// uncreated. One message is yielded per planned connector that could not be created, so an
        /// empty sequence means every one succeeded.
        /// </summary>
        public IEnumerable<string> CreateConnectors(IRepository repository)
        {
            // Old associations and connectors are removed before any new connector is created, so
            // a run never mixes old and new connectors.
            ClearConnectors(repository);
            Log.Debug("Cleared connector list.");

            // Materialized once because both aggregation passes filter the same array; without
            // ToArray each pass would query the evaluators again.
            var connections = this.connectorEvaluators.SelectMany(evaluator => evaluator.CollectConnectionInformation(repository)).ToArray();
            if (connections == null)
            {
                yield break;
            }

            var commandSensorConnections = this.AggregateCommandSensorConnections(connections)?.ToArray();
            if (commandSensorConnections == null)
            {
                yield break;
            }

            var statusSensorConnections = this.AggregateStatusSensorConnections(connections)?.ToArray();
            if (statusSensorConnections == null)
            {
                yield break;
            }

            // Command-sensor connectors come first, so they are named, and claim their names,
            // before the status-sensor ones.
            var allNewConnectors = commandSensorConnections.Concat(statusSensorConnections).ToArray();
            if (allNewConnectors == null)
            {
                yield break;
            }

            // Starts empty on each run, so names of the connectors just deleted do not count as
            // taken.
            var connectorNames = new HashSet<string>();

            foreach (var connectorInformation in allNewConnectors)
            {
                var actuatorChannels = connectorInformation.Actuators.ToArray();
                if (actuatorChannels != null)
                {
                    var sensorChannels = connectorInformation.Sensors.ToArray();
                    if (sensorChannels != null)
                    {
                        // The connector is created from the mapping and the actuators only; the
                        // sensors are attached afterwards by Connect.
                        var connector = this.channelConnectorOperationsService.Create(repository, connectorInformation.Mapping, actuatorChannels);
                        if (connector != null)
                        {
                            // The validator receives the names already taken in this run plus the
                            // connector's proposed name; adding its answer to the set makes every
                            // later connector avoid it.
                            var connectorName = this.nameValidator.CreateLogicalName(connectorNames, new[] { connector.LogicalName });
                            connector.LogicalName = connectorName;
                            connectorNames.Add(connectorName);

                            // continue skips the failure message, which is reached only when no
                            // connector came back from Create.
                            this.channelConnectorOperationsService.Connect(repository, connector, sensorChannels);
                            continue;
                        }
                    }
                }

                yield return $"Failed to create connector for \"{connectorInformation.Mapping?.FunctionUrn}\".";
            }
        }

        /// <summary>
        /// Associations are removed before the connectors themselves; when no project is open, only
        /// the associations are removed.
        /// </summary>
        private void ClearConnectors(IRepository repository)
        {
            this.ClearConnectorAssociations(repository);

            IProjectModel project = this.currentProjectProvider.GetCurrentOpenedProject();
            if (project != null)
            {
                // Copied into an array first, so the loop does not iterate the repository
                // collection while deleting from it.
                var connectors = repository.GetChildCollection<Contracts.Models.IChannelConnector>(project, Ict.ChannelConnectors)?.ToArray();
                if (connectors != null)
                {
                    foreach (var connector in connectors)
                    {
                        repository.Delete(connector);
                    }
                }
            }
        }

        private void ClearConnectorAssociations(IRepository repository)
        {
            // Only objects that can be attached to a channel connector, the sensors and actuators,
            // are touched.
            var sensorsAndActuators = repository.GetAllServiceObjects()?.OfType<IChannelConnectorConnectable>().ToArray();
            if (sensorsAndActuators != null)
            {
                foreach (var sensorOrActuator in sensorsAndActuators)
                {
                    repository.GetAssociatedEntities<IServiceObject>(sensorOrActuator, Ict.ChannelConnectors);
                    repository.DeleteAssociations(sensorOrActuator, Ict.ChannelConnectors);
                }

                // Changes are saved once, after all associations are deleted; when the object list
                // is null, nothing is saved here.
                repository.SaveChanges(false);
            }
        }

        /// <summary>
        /// One planned connector: a mapping plus the actuator and sensor channels it joins. The
        /// lists are plain List instances, so they can hold the same channel more than once.
        /// </summary>
        private class ConnectorInformation
        {
            public IMappingInformation Mapping { get; set; }

            public ICollection<IChannelConnectorConnectable> Actuators { get; } = new List<IChannelConnectorConnectable>();

            public ICollection<IChannelConnectorConnectable> Sensors { get; } = new List<IChannelConnectorConnectable>();
        }

        /// <summary>
        /// Example: sensors S1 and S2 with mapping M, each reached from actuators A1 and A2,
        /// produce one connector with mapping M, actuators A1 and A2, and sensors S1 and S2. An
        /// empty input yields an empty array.
        /// </summary>
        private IEnumerable<ConnectorInformation> AggregateCommandSensorConnections(params IConnectionInformation[] connections)
        {
            // Connections without a mapping fail the comparison and are dropped.
            var commandSensorConnections = connections.Where(connection => connection.Mapping?.SensorChannelClassification == DualTecChannelClassification.CommandSensor).ToArray();

            if (commandSensorConnections != null)
            {
                var aggregatedActuators = this.AggregateActuatorsForCommandSensorConnections(commandSensorConnections);
                if (aggregatedActuators != null)
                {
                    var sensorAggregation = this.AggregateSensorsForCommandSensorConnections(aggregatedActuators);
                    if (sensorAggregation != null)
                    {
                        return sensorAggregation.ToArray();
                    }
                }
            }

            return Array.Empty<ConnectorInformation>();
        }

        /// <summary>
        /// Tuple keys compare both items with Equals, so the same sensor under two different
        /// mappings forms two groups. Connections lacking a sensor channel or a mapping are left
        /// out.
        /// </summary>
        private IDictionary<Tuple<IChannelConnectorConnectable, IMappingInformation>, ICollection<IConnectionInformation>> AggregateActuatorsForCommandSensorConnections(params IConnectionInformation[] connections)
        {
            IDictionary<Tuple<IChannelConnectorConnectable, IMappingInformation>, ICollection<IConnectionInformation>> actuatorConnections = new Dictionary<Tuple<IChannelConnectorConnectable, IMappingInformation>, ICollection<IConnectionInformation>>();

            foreach (var connection in connections)
            {
                var sensorChannel = connection.Sensor?.Connectable;
                var sensorChannelMapping = connection.Mapping;
                if (sensorChannel != null && sensorChannelMapping != null)
                {
                    var dictionaryKey = new Tuple<IChannelConnectorConnectable, IMappingInformation>(sensorChannel, sensorChannelMapping);
                    if (!actuatorConnections.ContainsKey(dictionaryKey))
                    {
                        actuatorConnections.Add(dictionaryKey, new List<IConnectionInformation>());
                    }


                    actuatorConnections[dictionaryKey].Add(connection);
                }
            }

            return actuatorConnections;
        }

        /// <summary>
        /// Sensor groups are merged in dictionary enumeration order: the first group with a given
        /// actuator set and mapping creates the connector, and later matching groups only add their
        /// sensor to it. A group with no actuator channels yields no connector.
        /// </summary>
        private IEnumerable<ConnectorInformation> AggregateSensorsForCommandSensorConnections(IDictionary<Tuple<IChannelConnectorConnectable, IMappingInformation>, ICollection<IConnectionInformation>> actuatorConnections)
        {
            IList<ConnectorInformation> actuatorChannelsWithSensors = new List<ConnectorInformation>();

            foreach (KeyValuePair<Tuple<IChannelConnectorConnectable, IMappingInformation>, ICollection<IConnectionInformation>> sensor in actuatorConnections)
            {
                // Actuators are collected from the filtered list, and the new connector takes them
                // from that same list below. A connection with a null Actuator is skipped.
                var actuatorChannels = sensor.Value.SelectWhere(
                    connection => connection.Actuator?.Connectable,
                    channel => channel != null).ToArray();

                // check if we need a new connector for this group of actuators
                if (actuatorChannels != null && actuatorChannels.Any())
                {
                    // check if the new actuator list fits in a previously created connector
                    var matchingConnector = actuatorChannelsWithSensors.Where(
                        entry => ChannelListEquals(entry.Actuators.ToArray(), actuatorChannels)).ToArray();

                    ConnectorInformation connector;

                    // try to get a connector that matches the current group of actuators with the correct mapping
                    if (matchingConnector != null)
                    {
                        // Both conditions must hold for a merge: same actuator set and an equal
                        // mapping. Equal actuators under another mapping still produce a separate
                        // connector.
                        connector = this.GetConnectorByMapping(sensor.Key.Item2, matchingConnector);

                        // if one exists, add information, if not create one
                        if (connector != null)
                        {
                            // The existing actuator list is kept as created; only the group's
                            // sensor is added.
                            connector.Sensors.Add(sensor.Key.Item1);
                            continue;
                        }
                    }

                    // create a new connector object
                    var newConnector = new ConnectorInformation { Mapping = sensor.Key.Item2 };
                    newConnector.Sensors.Add(sensor.Key.Item1);
                    // Actuators are taken from every connection in the group that has one, so
                    // duplicates in the group stay duplicated in the connector.
                    actuatorChannels.ForEach(newConnector.Actuators.Add);
                    actuatorChannelsWithSensors.Add(newConnector);
                }
            }

            return actuatorChannelsWithSensors;
        }

        /// <summary>
        /// Mirror of the command-sensor pass with the roles swapped: actuators become the group key
        /// and sensor sets decide merging.
        /// </summary>
        private IEnumerable<ConnectorInformation> AggregateStatusSensorConnections(params IConnectionInformation[] connections)
        {
            // As above, connections without a mapping are dropped by this comparison.
            var statusSensorConnections = connections.Where(connection => connection.Mapping?.SensorChannelClassification == DualTecChannelClassification.StatusSensor).ToArray();

            if (statusSensorConnections != null)
            {
                var aggregatedSensors = this.AggregateSensorsForStatusSensorConnections(statusSensorConnections);
                if (aggregatedSensors != null)
                {
                    var actuatorAggregation = this.AggregateActuatorsForStatusSensorConnections(aggregatedSensors);
                    if (actuatorAggregation != null)
                    {
                        return actuatorAggregation.ToArray();
                    }
                }
            }

            return Array.Empty<ConnectorInformation>();
        }

        /// <summary>
        /// Same grouping as for command sensors, but keyed by actuator channel and mapping, so one
        /// actuator under two mappings forms two groups.
        /// </summary>
        private IDictionary<Tuple<IChannelConnectorConnectable, IMappingInformation>, ICollection<IConnectionInformation>> AggregateSensorsForStatusSensorConnections(params IConnectionInformation[] connections)
        {
            IDictionary<Tuple<IChannelConnectorConnectable, IMappingInformation>, ICollection<IConnectionInformation>> sensorConnections = new Dictionary<Tuple<IChannelConnectorConnectable, IMappingInformation>, ICollection<IConnectionInformation>>();

            foreach (var connection in connections)
            {
                var actuatorChannel = connection.Actuator?.Connectable;
                var actuatorChannelMapping = connection.Mapping;
                if (actuatorChannel != null && actuatorChannelMapping != null)
                {
                    var dictionaryKey = new Tuple<IChannelConnectorConnectable, IMappingInformation>(actuatorChannel, actuatorChannelMapping);
                    if (!sensorConnections.ContainsKey(dictionaryKey))
                    {
                        sensorConnections.Add(dictionaryKey, new List<IConnectionInformation>());
                    }


                    sensorConnections[dictionaryKey].Add(connection);
                }
            }

            return sensorConnections;
        }

        /// <summary>
        /// The parameter holds the groups keyed by actuator, each listing the connections whose
        /// sensors are gathered below. A connector is created for the first group with a given
        /// sensor set and mapping; later matching groups only add their actuator.
        /// </summary>
        private IEnumerable<ConnectorInformation> AggregateActuatorsForStatusSensorConnections(IDictionary<Tuple<IChannelConnectorConnectable, IMappingInformation>, ICollection<IConnectionInformation>> actuatorConnections)
        {
            IList<ConnectorInformation> sensorChannelsWithActuators = new List<ConnectorInformation>();

            foreach (KeyValuePair<Tuple<IChannelConnectorConnectable, IMappingInformation>, ICollection<IConnectionInformation>> actuator in actuatorConnections)
            {
                // Sensors are collected from the filtered list, and the new connector takes them
                // from that same list below. A connection with a null Sensor is skipped.
                var sensorChannels = actuator.Value.SelectWhere(
                    connection => connection.Sensor?.Connectable,
                    channel => channel != null).ToArray();

                // check if we need a new connector for this group of sensors
                if (sensorChannels != null && sensorChannels.Any())
                {
                    // check if the new sensor list fits in a previously created connector
                    var matchingConnector = sensorChannelsWithActuators.Where(
                        entry => ChannelListEquals(entry.Sensors.ToArray(), sensorChannels)).ToArray();

                    ConnectorInformation connector;

                    // try to get a connector that matches the current group of sensors with the correct mapping
                    if (matchingConnector != null)
                    {
                        // Requires both the same sensor set and an equal mapping; otherwise a new
                        // connector is created.
                        connector = this.GetConnectorByMapping(actuator.Key.Item2, matchingConnector);

                        // if one exists, add information, if not create one
                        if (connector != null)
                        {
                            // The existing sensor list stays unchanged; only this group's actuator
                            // joins it.
                            connector.Actuators.Add(actuator.Key.Item1);
                            continue;
                        }
                    }

                    // create a new connector object
                    var newConnector = new ConnectorInformation { Mapping = actuator.Key.Item2 };
                    newConnector.Actuators.Add(actuator.Key.Item1);
                    // As in the command-sensor branch, duplicate sensors within the group stay
                    // duplicated in the connector.
                    sensorChannels.ForEach(newConnector.Sensors.Add);
                    sensorChannelsWithActuators.Add(newConnector);
                }
            }

            return sensorChannelsWithActuators;
        }

        /// <summary>
        /// Set comparison by Equals that ignores order and repetition: [A1, A2] equals [A2, A1,
        /// A1], while an empty list against [A1] is false, because the second All fails. Each side
        /// is scanned against the other, so cost grows with the product of the two lengths.
        /// </summary>
        private bool ChannelListEquals(IChannelConnectorConnectable[] storedChannels, IChannelConnectorConnectable[] requestedChannels)
        {
            return storedChannels.All(channel => requestedChannels.Any(ch => ch.Equals(channel))) &&
                   requestedChannels.All(channel => storedChannels.Any(ch => ch.Equals(channel)));
        }

        /// <summary>
        /// Returns the first candidate whose mapping equals the given one, or null when none does.
        /// Every candidate has a non-null Mapping, since group keys require one.
        /// </summary>
        private ConnectorInformation GetConnectorByMapping(IMappingInformation mapping, params ConnectorInformation[] connectorCandidates)
        {
            return connectorCandidates.FirstOrDefault(entry => entry.Mapping.Equals(mapping));
        }
    }
}
