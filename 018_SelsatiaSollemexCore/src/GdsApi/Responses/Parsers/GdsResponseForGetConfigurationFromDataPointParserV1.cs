/*
 * Parses a version 1 getConfiguration reply for a data point into a
 * GdsResponseForGetConfigurationFromDataPoint. The shared fields come from the configuration
 * parser base class, as for channels, and the rest are read from children of the object element.
 * Text fields stay null when absent. Booleans default to "false" and integers to "0" before
 * conversion with XmlConvert. The operations text is turned into three access flags.
 */
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Selsatia.Sollemex.Core.GdsApi.Requests.Serializers;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

namespace Selsatia.Sollemex.Core.GdsApi.Responses.Parsers {
    public class GdsResponseForGetConfigurationFromDataPointParserV1 : GdsResponseForGetConfigurationParserV1 {
        public GdsResponseForGetConfigurationFromDataPointParserV1(GdsRequestToGetConfigurationSerializerV1 serializer) : base(serializer) {
        }

        /// <summary>
        /// Identifier list this subclass supplies to its base class, holding only GDSDP.
        /// </summary>
        protected override string[] TypeIdentifier => new string[] {
            "GDSDP"
        };

        /// <summary>
        /// XmlConvert.ToBoolean accepts true, false, 1 and 0, and ToInt32 parses independent of
        /// culture. Both throw a FormatException on any other text present in the element, which
        /// ends the whole Parse call. For example, a missing cacheTimeout gives 0, while
        /// cacheTimeout "abc" throws.
        /// </summary>
        public override IGdsResponse Parse(XDocument response) {
            #region Xml Elements
            var statusDefinition = GetObjectElement(response);
            #endregion

            return new GdsResponseForGetConfigurationFromDataPoint {
                Version = ParserVersion(response.XPathSelectElement("/response/version")),
                Error = ParseError(response.XPathSelectElement("/response/error")),
                Request = RequestSerializer.Parse(response.XPathSelectElement("/response/request")),
                Name = ParseName(statusDefinition),
                Id = ParseId(statusDefinition),
                Urn = ParseUrn(statusDefinition),
                Type = ParseType(statusDefinition),
                Enabled = ParseEnabled(statusDefinition),
                Visible = ParseVisible(statusDefinition),
                ValueType = statusDefinition.XPathSelectElement("./valueType")?.Value,
                ValueSubtype = statusDefinition.XPathSelectElement("./valueSubtype")?.Value,
                EventAlways = XmlConvert.ToBoolean(statusDefinition.XPathSelectElement("./eventAlways")?.Value ?? "false"),
                CacheTimeout = XmlConvert.ToInt32(statusDefinition.XPathSelectElement("./cacheTimeout")?.Value ?? "0"),
                PollingInterval = XmlConvert.ToInt32(statusDefinition.XPathSelectElement("./pollingInterval")?.Value ?? "0"),
                ChangedOnly = XmlConvert.ToBoolean(statusDefinition.XPathSelectElement("./changedOnly")?.Value ?? "false"),
                Operations = ParseOperations(statusDefinition.XPathSelectElement("./operations")?.Value),
                Value = statusDefinition.XPathSelectElement("./value")?.Value,
                InternalValue = statusDefinition.XPathSelectElement("./internalValue")?.Value,
                ValueState = statusDefinition.XPathSelectElement("./valueState")?.Value,
                DefaultValue = statusDefinition.XPathSelectElement("./defaultValue")?.Value,
                InternalDefaultValue = statusDefinition.XPathSelectElement("./internalDefaultValue")?.Value,
                DefaultValueInit = statusDefinition.XPathSelectElement("./defaultValueInit")?.Value
            };
        }

        /// <summary>
        /// Sets each flag by a case-sensitive substring test on the raw operations text, so
        /// "READ,EVENT" gives Read and Event true and Write false. Null text gives all three false,
        /// and lowercase "read" sets nothing.
        /// </summary>
        private GdsDatapointOperations ParseOperations(string operations) {
            return new GdsDatapointOperations {
                Read = operations?.Contains("READ") ?? false,
                Write = operations?.Contains("WRITE") ?? false,
                Event = operations?.Contains("EVENT") ?? false
            };
        }

        private struct XmlTag {
            public const string ValueType = "valueType";
            public const string ValueSubtype = "valueSubtype";
            public const string EventAlways = "eventAlways";
            public const string CacheTimeout = "cacheTimeout";
            public const string PollingInterval = "pollingInterval";
            public const string ChangedOnly = "changedOnly";
            public const string Operations = "operations";
            public const string Value = "value";
            public const string InternalValue = "internalValue";
            public const string ValueState = "valueState";
            public const string DefaultValue = "defaultValue";
            public const string InternalDefaultValue = "internalDefaultValue";
            public const string DefaultValueInit = "defaultValueInit";
        }
    }
}
