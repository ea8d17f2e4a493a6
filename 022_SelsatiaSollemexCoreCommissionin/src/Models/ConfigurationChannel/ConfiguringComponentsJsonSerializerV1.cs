/*
 * Serializes the URNs of the given components as a JSON string array for channel version 1.x. Null
 * or empty URNs are dropped, so input whose URNs are all empty yields an empty array.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Models.ConfigurationChannel
{
    using Universal.Json;
    using System.Collections.Generic;
    using System.Linq;
    using System;
    using Interfaces;
    using log4net;
    using Selsatia.Sollemex.Universal.Logging;

    internal class ConfiguringComponentsJsonSerializerV1 : IConfiguringComponentsJsonSerializer
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ConfiguringComponentsJsonSerializerV1));

        public string CreateJson(IEnumerable<IConfigurableCommissioningComponent> components)
        {
            return new JsonParser<IEnumerable<string>>().Serialize(components.Select(c => c.GetUrn()).Where(u => !string.IsNullOrEmpty(u)));
        }

        public bool CanSerialize(Version gdsDeviceChannelComponentsStateVersion)
        {
            // Any 1.x version is accepted, for example 1.0 or 1.7. A null version gives false.
            return gdsDeviceChannelComponentsStateVersion?.Major == 1;
        }
    }
}
