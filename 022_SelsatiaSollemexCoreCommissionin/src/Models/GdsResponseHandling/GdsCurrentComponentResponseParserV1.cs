/*
 * Deserializes the current-component JSON into a GdsCurrentComponent for channel version 1.x, with
 * 1.2 as the supported version. Unlike the state parsers, it does not catch exceptions itself, so
 * any error from the JSON parser reaches the caller.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Models.GdsResponseHandling
{
    using Contracts.GdsApi;
    using Interfaces;
    using System;
    using Universal.Json;
    using Universal.Logging;
    using log4net;
    using Core.Contracts.DevicePackage;
    using Contracts.GdsApi.Responses;

    internal class GdsCurrentComponentResponseParserV1 : VersionedParser, IGdsCurrentComponentResponseParser
    {
        public IGdsCurrentComponent Parse(string currentComponentResult)
        {
            return new JsonParser<GdsCurrentComponent>().Parse(currentComponentResult);
        }

        protected override Version SupportedVersion { get; } = new Version(1,2);
    }
}
