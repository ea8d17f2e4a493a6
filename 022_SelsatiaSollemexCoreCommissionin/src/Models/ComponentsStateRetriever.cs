/*
 * Reads the Components-State configuration channel of one device and turns the reply into
 * component states. Get takes the device's connection from the shared stateful pool, resolves the
 * channel URN, awaits the value read, and on success hands the raw value to a parser chosen by the
 * device's package id. A failed or missing response is logged as a warning and yields an empty
 * sequence rather than null.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

#endregion

namespace Selsatia.Sollemex.Core.Commissioning.Models
{
    internal class ComponentsStateRetriever : IComponentsStateRetriever
    {
        private readonly IConfigurationChannelUrnService configurationChannelUrnService;
        private readonly IGdsComponentsStateResponseParserProvider configurationChannelParserProvider;
        private readonly IStatefulConnectionPool statefulConnectionPool;
        private static readonly ILog Log = EnUsLogManager.GetLogger(
            MethodBase.GetCurrentMethod().DeclaringType);


        public ComponentsStateRetriever(
            IConfigurationChannelUrnService configurationChannelUrnService,
            IGdsComponentsStateResponseParserProvider configurationChannelParserProvider,
            IStatefulConnectionPool statefulConnectionPool)
        {
            this.configurationChannelUrnService = configurationChannelUrnService;
            this.configurationChannelParserProvider = configurationChannelParserProvider;
            this.statefulConnectionPool = statefulConnectionPool;
        }

        public async Task<IEnumerable<IGdsComponentState>> Get(
            IPhysicalDeviceModel physicalDeviceModel)
        {
            // Starts as an empty array so each failure path returns an empty sequence, never null.
            IEnumerable<IGdsComponentState> result = new IGdsComponentState[] { };

            Log.Debug("Get Components-State");
            var connection = statefulConnectionPool.GetConnection(physicalDeviceModel.DeviceId);
            const string configurationChannelName = "Components-State";

            // With no URN service the null-conditional call passes a null URN;
            // ConfigureAwait(false) lets the continuation run off the captured context.
            IConnectionCommandResult<IGdsResponseForGetValue> gdsResult =
                await connection.GetValueAsync(
                        configurationChannelUrnService?.GetConfigurationUrn(
                            configurationChannelName),
                        GdsApiIdentificationType.Alias, true, false)
                    .ConfigureAwait(false);

            // A null result and an unsuccessful one are treated alike, and both fall through to
            // the warning branch.
            if (gdsResult != null && gdsResult.Success)
            {
                Log.Debug($"CONFIGURING: handling the gds response for {configurationChannelName} {gdsResult.Result}");
                var parser =
                    configurationChannelParserProvider.GetComponentsStateParser(
                        physicalDeviceModel.PackageId);
                // A missing Result hands the parser a null value.
                result = parser.Parse(gdsResult.Result?.Value);
            }
            else
            {
                Log.Warn(
                    $"CONFIGURING: Failed to get value for {configurationChannelName} because of {gdsResult}");
            }

            return result;
        }
    }
}
