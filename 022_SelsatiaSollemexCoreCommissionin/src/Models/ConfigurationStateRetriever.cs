/*
 * Reads a device's configuration data points through the stateful connection pool. One call
 * returns the per-component states, parsed by a parser chosen by the device's package id; the
 * other returns the overall configuration state as raw text. A connection is looked up by device
 * id on each call rather than kept.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Commissioning.Models
{
    internal class ConfigurationStateRetriever : IConfigurationStateRetriever
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ConfigurationStateRetriever));
        private readonly IConfigurationChannelUrnService configurationChannelUrnService;
        private readonly IGdsComponentsStateResponseParserProvider configurationChannelParserProvider;
        private readonly IStatefulConnectionPool statefulConnectionPool;

        public ConfigurationStateRetriever(IConfigurationChannelUrnService configurationChannelUrnService,
            IGdsComponentsStateResponseParserProvider configurationChannelParserProvider,
            IStatefulConnectionPool statefulConnectionPool)
        {
            this.configurationChannelUrnService = configurationChannelUrnService;
            this.configurationChannelParserProvider = configurationChannelParserProvider;
            this.statefulConnectionPool = statefulConnectionPool;
        }

        public async Task<IEnumerable<IConfigurationResult>> GetComponentStates(IPhysicalDeviceModel physicalDeviceModel)
        {
            // Returned when the read fails, so callers get an empty sequence rather than null.
            var noValueFound = new IConfigurationResult[0];
            const string component = "Components-State";
            Log.Debug($"Get {component}");
            var statefulDeviceConnection = statefulConnectionPool.GetConnection(physicalDeviceModel.DeviceId);
            var result = await statefulDeviceConnection
                .GetValueAsync(configurationChannelUrnService?.GetConfigurationUrn(component)).ConfigureAwait(false);

            if (result == null || !result.Success)
            {
                Log.Warn($"CONFIGURING: Failed to get value for {component} because of {result}");
                return noValueFound;
            }

            Log.Debug($"CONFIGURING: handling the gds response for {component} {result.Result}");
            // The parser is chosen per package id of the device.
            var configurationStateParser = configurationChannelParserProvider.GetComponentsStateParser(physicalDeviceModel.PackageId);
            // When Result is null, the null-conditional hands null to the parser as the value.
            return configurationStateParser.Parse(result.Result?.Value);
        }

        public async Task<string> GetConfigurationState(IPhysicalDeviceModel device)
        {
            var state = await statefulConnectionPool.GetConnection(device.DeviceId)
                .GetValueAsync(configurationChannelUrnService?.GetConfigurationUrn("Configuration-State")).ConfigureAwait(false);

            // A failed read yields an empty string, which ComponentsStateUpdater treats as no
            // state and so publishes no sub-state event.
            if (state.Success)
            {
                return state.Result.Value;
            }

            return string.Empty;
        }
    }
}
