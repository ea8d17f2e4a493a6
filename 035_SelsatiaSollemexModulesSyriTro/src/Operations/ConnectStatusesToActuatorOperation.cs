/*
 * Rewires channel connectors when a status sensor is attached to or removed from actuator channels
 * under a status-to-actuator mapping. Both directions first find the actuators' single connector
 * for the mapping's function URN. They then work out which sensors must remain, detach the
 * actuators, and reattach them either to a connector the service reports as matching those sensors
 * or to a newly created one. Every repository change goes through the injected operations service.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using log4net;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Models;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Operations;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Modules.SyriTro.Operations
{
    internal class ConnectStatusesToActuatorOperation :
        IConnectChannelsOperation
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ConnectStatusesToActuatorOperation));

        private readonly IChannelConnectorOperationsService channelConnectorOperationsService;

        public ConnectStatusesToActuatorOperation(IChannelConnectorOperationsService channelConnectorOperationsService)
        {
            this.channelConnectorOperationsService = channelConnectorOperationsService;
        }

        /// <summary>
        /// Returns false for any other pair of sensor and actuator classifications.
        /// </summary>
        public bool Matches(IPackageDualTecMapping mapping)
        {
            return mapping.SensorChannelClassification == DualTecChannelClassification.Status &&
                   mapping.ActuatorChannelClassification == DualTecChannelClassification.Actuator;
        }

        public IChannelConnector Connect(IRepository repository, IPackageDualTecMapping mapping, IChannelConnectorConnectable statusSensor,
            params IChannelConnectorConnectable[] actuators)
        {
            // A false result means the actuators' connectors are ambiguous; then nothing is
            // changed and null is returned.
            if (TryEvaluateCurrentConnector(repository, actuators, mapping, out var currentConnector))
            {
                var neededSensors = new[]
                {
                    statusSensor
                };

                // A null current connector means the actuators have no connector for this function
                // yet, so only the new status sensor is needed.
                if (currentConnector != null)
                {
                    var alreadyConnectedSensors = GetConnectorsSensors(repository, currentConnector);

                    if (alreadyConnectedSensors?.Any() == true)
                    {
                        // Keeps the sensors the old connector already had, so adding status sensor
                        // N to a connector holding S1 and S2 looks for a connector with N, S1 and
                        // S2.
                        neededSensors = neededSensors.Concat(alreadyConnectedSensors).ToArray();
                    }

                    // The actuators leave the old connector before joining another one, so they
                    // end up attached to just the connector chosen below.
                    channelConnectorOperationsService.Disconnect(repository, currentConnector, actuators);
                }

                var matchingConnector = FindMatchingConnector(repository, mapping, neededSensors);

                if (matchingConnector != null)
                {
                    channelConnectorOperationsService.Connect(repository, matchingConnector, actuators);

                    return matchingConnector;
                }

                // No connector carries this sensor set, so one is created from the mapping and
                // actuators, and then the sensors are attached.
                var newChannelConnector = channelConnectorOperationsService.Create(repository, mapping, actuators);
                channelConnectorOperationsService.Connect(repository, newChannelConnector, neededSensors);

                return newChannelConnector;
            }

            return null;
        }

        public void Disconnect(IRepository repository, IPackageDualTecMapping mapping, IChannelConnectorConnectable statusSensor,
            params IChannelConnectorConnectable[] actuators)
        {
            if (TryEvaluateCurrentConnector(repository, actuators, mapping, out var currentConnector) &&
                currentConnector != null)
            {
                // The remaining sensors are read before the disconnect below changes the
                // connector's membership.
                var neededSensors = GetConnectorsSensors(repository, currentConnector)?.Where(alreadyConnectedActuator => !Equals(statusSensor, alreadyConnectedActuator))
                                        .ToArray() ?? new IChannelConnectorConnectable[] { };
                channelConnectorOperationsService.Disconnect(repository, currentConnector, statusSensor);

                // When the status sensor was the only sensor, the actuators simply stay on the
                // current connector, which is left with no sensors.
                if (neededSensors.Any())
                {
                    // Otherwise the actuators move to a connector holding only the remaining
                    // sensors, for example from one with status and S1 to one with S1 alone.
                    channelConnectorOperationsService.Disconnect(repository, currentConnector, actuators);
                    var matchingConnector = FindMatchingConnector(repository, mapping, neededSensors);
                    if (matchingConnector != null)
                    {
                        channelConnectorOperationsService.Connect(repository, matchingConnector, actuators);
                    }
                    else 
                    {
                        var connector =  channelConnectorOperationsService.Create(repository, mapping, actuators);
                        channelConnectorOperationsService.Connect(repository, connector, neededSensors);
                    }
                }

                return;
            }
            // Reached when the connectors are ambiguous or the actuators have none, since a null
            // connector leaves nothing to remove.
            Log.Debug("Failed to get current channel connector for sensor " + Channel(statusSensor) + 
                      " and " + Channel(actuators.FirstOrDefault()) + "."); ;
        }

        private bool TryEvaluateCurrentConnector(IRepository repository, IChannelConnectorConnectable[] actuators, IPackageDualTecMapping packageDualTecMapping,
            out IChannelConnector channelConnector)
        {
            channelConnector = null;
            // Keeps only connectors whose DTController set has a DualTecFunctionUrn equal to the
            // mapping's function URN.
            var actuatorCurrentConnectors = channelConnectorOperationsService.GetChannelConnectors(repository, actuators)?
                .Where(connector => packageDualTecMapping.FunctionUrn.Equals(connector.ParameterSetsModel["DTController"]?["DualTecFunctionUrn"]?.ValueString))
                .ToArray();

            // Exactly one non-null match becomes the current connector. Zero matches or a null
            // list return true with a null connector, and a single null entry falls to the next
            // branch.
            if (actuatorCurrentConnectors is { Length: 1 } connectors && connectors[0] != null)
            {
                channelConnector = connectors[0];
            }
            else if (actuatorCurrentConnectors is { Length: not 0 })
            {
                // Two or more matches, or one null match, make both callers abort.
                Log.Debug("There are to many ChannelConnectors assigned to " + Channel(actuators.FirstOrDefault()) + ".");
                return false;
            }

            return true;
        }

        private IChannelConnectorConnectable[] GetConnectorsSensors(IRepository repository, IChannelConnector currentConnector)
        {
            // Never returns null, because a null sensor list from the service becomes an empty
            // array.
            return channelConnectorOperationsService.GetSensorChannels(repository, currentConnector)?.ToArray() ??
                   Array.Empty<IChannelConnectorConnectable>();
        }

        private IChannelConnector FindMatchingConnector(IRepository repository, IPackageDualTecMapping mapping, IEnumerable<IChannelConnectorConnectable> neededSensors)
        {   
            // Turns a null sensor sequence into an empty array before asking the service for a
            // connector that matches the mapping and these sensors.
            return channelConnectorOperationsService.GetConnectorWithMatchingSensors(repository, mapping, neededSensors?.ToArray() ?? Array.Empty<IChannelConnectorConnectable>());
        }

        /// <summary>
        /// Formats a channel for log text as 'name(id)'. The null-conditionals make a null channel,
        /// such as FirstOrDefault on an empty actuator array, print as '()'.
        /// </summary>
        private static readonly Func<IChannelConnectorConnectable, string> Channel = (channelModel) => $"'{channelModel?.EntityName}"
                                                                                            + $"({channelModel?.Id?.Id})'";
    }
}
