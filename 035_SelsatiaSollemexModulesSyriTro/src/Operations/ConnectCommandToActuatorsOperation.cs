using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Models;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Operations;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using log4net;
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Modules.SyriTro.Operations
{
    /// <summary>
    /// Operation which is used to connect one command to actuators. Based on the given <see cref="IChannelConnectorConnectable"/> 
    /// an already existing <see cref="IChannelConnector"/> is reused where possible.
    /// </summary>
    /// <seealso cref="IConnectChannelsOperation" />
    internal class ConnectCommandToActuatorsOperation : IConnectChannelsOperation
    {
        /// <summary>
        /// Shared by all instances; used only for debug messages when the connector cannot be
        /// resolved.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ConnectCommandToActuatorsOperation));
        
        private static readonly Func<IChannelConnectorConnectable, string> ChannelLogEntry = channelModel => $"'{channelModel?.EntityName}({channelModel?.Id?.Id})'";

        private readonly IChannelConnectorOperationsService channelConnectorOperationsService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectCommandToActuatorsOperation"/> class.
        /// </summary>
        /// <param name="channelConnectorOperationsService">The channel connector service.</param>
        public ConnectCommandToActuatorsOperation(IChannelConnectorOperationsService channelConnectorOperationsService)
        {
            this.channelConnectorOperationsService = channelConnectorOperationsService;
        }

        /// <inheritdoc />
        public bool Matches(IPackageDualTecMapping mapping)
        {
            return mapping.SensorChannelClassification == DualTecChannelClassification.Switch &&
                mapping.ActuatorChannelClassification == DualTecChannelClassification.Actuator;
        }

        /// <inheritdoc />
        public IChannelConnector Connect(IRepository repository, IPackageDualTecMapping mapping, 
            IChannelConnectorConnectable commandSensor, params IChannelConnectorConnectable[] actuators)
        {
            // try to find the current channel connector related to the sensor
            if (TryEvaluateCurrentConnector(repository, commandSensor, out var currentConnector))
            {
                // try to find a rule that contains our actuators => needed for new or already existing one

                var neededActuators = actuators;

                // case #1: sensor already has connector => reuse this
                if (currentConnector != null)
                {
                    // gather all channels already connected to the sensor and actuators => these will as well be part of the new connection
                    var currentConnectedActuators = GetConnectorsActuators(repository, currentConnector);
                    // The existing actuators are added to the requested ones, so reconnecting
                    // keeps them. Duplicates are not removed here.
                    if (currentConnectedActuators != null && currentConnectedActuators.Any())
                        neededActuators = neededActuators.Concat(currentConnectedActuators).ToArray();
                    
                    // The sensor is detached from its old connector before a matching or new
                    // connector is chosen, so it never belongs to two connectors.
                    channelConnectorOperationsService.Disconnect(repository, currentConnector, commandSensor);
                }

                // case #2: match actuators to connector rule => reuse it
                var newConnector = FindMatchingConnector(repository, mapping, neededActuators);
                // An existing connector whose actuators match the full set is reused instead of
                // creating a new one.
                if (newConnector != null)
                {
                    channelConnectorOperationsService.Connect(repository, newConnector, commandSensor);
                    return newConnector;
                }

                // case #3: no connector rule found (there are none or for the given parameters there is no match) => 
                //          create a new connector with given actuators and sensor log topic                

                var connector = channelConnectorOperationsService.Create(repository, mapping, commandSensor);
                // A new connector is created for the sensor and gets all needed actuators, old and
                // new.
                channelConnectorOperationsService.Connect(repository, connector, neededActuators);
                return connector;
            }

            // no match possible because there are multiple channel connectors connected to the sensor
            return null;
        }
        
        /// <inheritdoc />
        public void Disconnect(IRepository repository, IPackageDualTecMapping mapping, IChannelConnectorConnectable commandSensor,
            params IChannelConnectorConnectable[] actuators)
        {
            // Skipped when the sensor has no connector or more than one; with none there is
            // nothing to disconnect, and more than one is only logged.
            if (TryEvaluateCurrentConnector(repository, commandSensor, out var currentConnector)
                && currentConnector != null)
            {
                // try to get actuators of the old connector
                var remainingConnectedActuators = GetConnectorsActuators(repository, currentConnector)
                    .Where(alreadyConnectedActuator => actuators?.FirstOrDefault()?.Equals(alreadyConnectedActuator) != true)
                    .ToArray();

                // disconnect the sensor only
                channelConnectorOperationsService.Disconnect(repository, currentConnector, commandSensor);
                
                // recreate a connector if there are still actuators
                if (remainingConnectedActuators.Any())
                {
                    // Only the first given actuator is removed from the set; any further entries
                    // in actuators are ignored. The sensor then joins a connector matching the
                    // remaining actuators, or a new one.
                    var newConnector = FindMatchingConnector(repository, mapping, remainingConnectedActuators);
                    if (newConnector != null)
                    {
                        channelConnectorOperationsService.Connect(repository, newConnector, commandSensor);
                        return;
                    }

                    var connector = channelConnectorOperationsService.Create(repository, mapping, commandSensor);
                    channelConnectorOperationsService.Connect(repository, connector, remainingConnectedActuators);
                }
            }
            else
            {
                // Reached only when the sensor has several connectors, or has none at all.
                Log.Debug($"Failed to get current channel connector for sensor {ChannelLogEntry(commandSensor)} and {ChannelLogEntry(actuators.FirstOrDefault())}.");
            }
        }

        /// <summary>
        /// Returns false only when more than one connector is attached. True with a null connector
        /// means none is attached; true with a value means exactly one.
        /// </summary>
        private bool TryEvaluateCurrentConnector(IRepository repository, IChannelConnectorConnectable commandSensor,
            out IChannelConnector channelConnector)
        {
            channelConnector = null;

            var currentConnectors = channelConnectorOperationsService.GetChannelConnectors(repository, commandSensor)?.ToArray();
            if (currentConnectors != null)
            {
                // A single null entry is treated like no connector.
                if (currentConnectors.Length == 1 && currentConnectors[0] is { } firstConnector)
                {
                    channelConnector = firstConnector;
                }
                else if (currentConnectors.Length != 0)
                {
                    Log.Debug($"There are to many ChannelConnectors assigned to {ChannelLogEntry(commandSensor)}.");
                    return false;
                }
                // No Connnector assigned (neither to sensor nor still to actors) => no else
            }
            return true;
        }


        private IChannelConnectorConnectable[] GetConnectorsActuators(IRepository repository, IChannelConnector currentConnector)
        {
            // Never returns null, so callers can use Any and Where directly.
            return channelConnectorOperationsService.GetActuatorChannels(repository, currentConnector)?.ToArray() ?? new IChannelConnectorConnectable[0];
        }

        private IChannelConnector FindMatchingConnector(IRepository repository, IPackageDualTecMapping mapping,
            IEnumerable<IChannelConnectorConnectable> neededActuators)
        {
            // A null actuator sequence is passed on as an empty array.
            return channelConnectorOperationsService.GetConnectorWithMatchingActuators(
                repository, mapping, neededActuators?.ToArray() ?? new IChannelConnectorConnectable[0]);
        }
    }
}
