/*
 * Dispatches connect and disconnect requests for a sensor channel and its actuator connectables to
 * the first injected operation whose Matches accepts the mapping. Connect and Disconnect pick the
 * operation the same way, so the operation that created a connection is also the one asked to
 * remove it, as long as the injected sequence and the mapping stay the same. When no operation
 * matches, or the matching one yields no connector, the request is only logged at debug level and
 * Connect returns null.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Models;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Operations;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
    public class ChannelConnectorService : IChannelConnectorService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ChannelConnectorService));

        /// <summary>
        /// Enumerated anew on each call; its order decides which operation wins when several match
        /// one mapping.
        /// </summary>
        private readonly IEnumerable<IConnectChannelsOperation> connectChannelsOperations;

        public ChannelConnectorService(IEnumerable<IConnectChannelsOperation> connectChannelsOperations)
        {
            this.connectChannelsOperations = connectChannelsOperations;
        }

        /// <summary>
        /// With no trailing arguments, actuators is an empty array, which is handed to the
        /// operation as it is.
        /// </summary>
        public IChannelConnector Connect(IChannelModel sensor, IPackageDualTecMapping mapping, IRepository repository, params IChannelConnectorConnectable[] actuators)
        {
            // Only the first match is tried; a later operation that also matches is never asked,
            // even when the first returns null.
            var operation = connectChannelsOperations.FirstOrDefault(operation => operation.Matches(mapping));
            if (operation != null)
            {
                var channelConnector = operation.Connect(repository, mapping, sensor, actuators);
                if (channelConnector != null)
                {
                    return channelConnector;
                }
            }

            // Reached both when nothing matches and when the matching operation returns null, so
            // this message does not tell the two apart.
            Log.Debug($"The requested to connect sensor classification '{mapping.SensorChannelClassification}' with actuator classification '{mapping.ActuatorChannelClassification}' is not supported.");
            return null; // Return null if the connection can't be established.
        }

        public void Disconnect(IChannelModel sensor, IPackageDualTecMapping mapping, IRepository repository, params IChannelConnectorConnectable[] actuators)
        {
            var operation = connectChannelsOperations.FirstOrDefault(operation => operation.Matches(mapping));
            if (operation != null)
            {
                operation.Disconnect(repository, mapping, sensor, actuators);
            }
            else
            {
                Log.Debug($"The requested to disconnect sensor classification '{mapping.SensorChannelClassification}' from actuator classification '{mapping.ActuatorChannelClassification}' is not supported.");
            }
        }
    }
}
