/*
 * Parses the components-state JSON of channel version 1.x into GdsComponentStateV1 wrappers.
 * Version matching comes from VersionedParser, with 1.2 as the supported version. A null input
 * logs a warning and returns an empty array. Any exception during parsing is logged as fatal and
 * also returns an empty array.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Models.GdsResponseHandling
{
    using log4net;
    using Universal.Json;
    using Universal.Logging;
    using System.Collections.Generic;
    using System.Reflection;
    using System;
    using System.Linq;
    using Interfaces;
    using Core.Contracts.Components;

    internal class GdsComponentsStateResponseParserV1 : VersionedParser, IGdsComponentsStateResponseParser
    {
        /// <summary>
        /// The logger is named after the declaring type, found through reflection.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public GdsComponentsStateResponseParserV1() 
        {
        }

        /// <summary>
        /// A requested 1.3 or higher is still accepted but logs a warning; 1.0 to 1.2 are accepted
        /// silently.
        /// </summary>
        protected override Version SupportedVersion { get; } = new Version(1, 2);

        public IEnumerable<IConfigurationResult> Parse(string connectionCommandResultValue)
        {
            try
            {
                if (connectionCommandResultValue != null)
                {
                    // A JSON null document makes Parse return null, and the null-coalescing
                    // operator turns that into an empty list.
                    IEnumerable<ComponentConfigurationState.JSonConfigurationResultV1> jSonConfigurationResultV1s = connectionCommandResultValue == null ? null : new JsonParser<List<ComponentConfigurationState.JSonConfigurationResultV1>>().Parse(connectionCommandResultValue) ?? new List<ComponentConfigurationState.JSonConfigurationResultV1>();
                    // Select is lazy, so the wrappers are built when the caller enumerates the
                    // sequence, outside this try block. Each enumeration builds new wrapper
                    // objects.
                    return jSonConfigurationResultV1s.Select(ToConfigurationResultV1);
                }
                else
                {
                    Log.Warn("empty value received");
                }
            }
            catch (Exception ex)
            {
                Log.Fatal("The parser provider should not call this parser if it is not capable of parsing the given JSON document. Maybe the JSON content changed but the corresponsing version information from the versions.xml was not updated accordingly", ex);
            }
            return new IConfigurationResultV1[] { };
        }

        private static IConfigurationResultV1 ToConfigurationResultV1(ComponentConfigurationState.JSonConfigurationResultV1 jsonObject)
        {
            return new GdsComponentStateV1(jsonObject);
        }
    }
}
