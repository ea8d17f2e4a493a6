/*
 * Parses the components-state JSON of channel version 2.x into ConfigurationResultV2 wrappers
 * around JSonConfigurationResultV2 records. Version matching comes from VersionedParser, with 2.0
 * as the supported version. The wrapper passes its properties and its PropertyChanged event
 * through to the record. Its Update reports true only when State or Classification actually
 * changed, so the state tracker saves only on real changes. Null input or a parse exception is
 * logged and yields an empty array.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Models.GdsResponseHandling
{
    using ConfigurationServiceClient.Contracts.DeferredEventing;
    using Core.Contracts.Components;
    using Core.Contracts.Device;
    using Interfaces;
    using log4net;
    using System.Collections.Generic;
    using System.Reflection;
    using System;
    using System.Linq;
    using Universal.Json;
    using Universal.Logging;

    internal class GdsComponentsStateResponseParserV2 : VersionedParser, IGdsComponentsStateResponseParser
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Record the JSON parser fills, one per component. It also carries the PropertyChanged
        /// event that the wrapper forwards.
        /// </summary>
        public class JSonConfigurationResultV2 : DeferredModelEventsBase, IJSonConfigurationResultV2
        {
            public string State { get; set; }

            public string Timestamp { get; set; }

            public string Classification { get; set; }

            public string Urn { get; set; }
        }

        internal class ConfigurationResultV2 : IConfigurationResultV2
        {
            /// <summary>
            /// Not readonly because Update replaces it with another wrapper's record.
            /// </summary>
            private IJSonConfigurationResultV2 jsonObject;

            public ConfigurationResultV2(IJSonConfigurationResultV2 jsonObject)
            {
                this.jsonObject = jsonObject;
            }

            /// <summary>
            /// Handlers are attached to the record wrapped at the time they are added. Update swaps
            /// the record but leaves the handlers on the old one.
            /// </summary>
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
            {
                add
                {
                    jsonObject.PropertyChanged += value;
                }

                remove
                {
                    jsonObject.PropertyChanged -= value;
                }
            }

            public string State
            {
                get
                {
                    return jsonObject.State;
                }
                set
                {
                    jsonObject.State = value;
                }
            }

            public string Classification
            {
                get
                {
                    return jsonObject.Classification;
                }
                set
                {
                    jsonObject.Classification = value;
                }
            }

            public string Urn { get => jsonObject.Urn; }

            /// <summary>
            /// Derived from the current State on every read.
            /// </summary>
            public ComponentResultStates? StateEnum => ComponentResultState.From(jsonObject.State);

            public string Timestamp { get => jsonObject.Timestamp; }

            public bool Update(IConfigurationResult configurationResult)
            {
                // The old values are captured before the swap so they can be compared with the new
                // record's values.
                var fromV = State;
                var fromC = Classification;
                if (configurationResult is ConfigurationResultV2 c)
                {
                    jsonObject = c.jsonObject;
                }
                // Example: State goes from "Idle" to "Success" and the result is true. Identical
                // State and Classification give false even when Timestamp differs. An argument
                // that is not a ConfigurationResultV2 gives false.
                return fromC != Classification || fromV != State;
            }
            public override string ToString()
            {
                // Shows the record's own text followed by the wrapper's default object text, which
                // is its type name.
                return $"{jsonObject}[{base.ToString()}]";
            }
        }

        public GdsComponentsStateResponseParserV2()
        {
        }

        /// <summary>
        /// A requested 2.1 or higher is accepted with a warning.
        /// </summary>
        protected override Version SupportedVersion { get; } = new Version(2, 0);

        public IEnumerable<IConfigurationResult> Parse(string connectionCommandResultValue)
        {
            try
            {
                if (connectionCommandResultValue != null)
                {
                    // A JSON null document becomes an empty list through the null-coalescing
                    // operator.
                    IEnumerable<JSonConfigurationResultV2> jSonConfigurationResultV2s = connectionCommandResultValue == null ? null : new JsonParser<List<JSonConfigurationResultV2>>().Parse(connectionCommandResultValue) ?? new List<JSonConfigurationResultV2>();
                    // The wrappers are built lazily on enumeration, outside this try block. Each
                    // enumeration creates new wrappers.
                    return jSonConfigurationResultV2s.Select(ToConfigurationResultV2);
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
            return new IConfigurationResultV2[] { };
        }

        private static IConfigurationResultV2 ToConfigurationResultV2(JSonConfigurationResultV2 jsonObject)
        {
            return new ConfigurationResultV2(jsonObject);
        }
    }
}
