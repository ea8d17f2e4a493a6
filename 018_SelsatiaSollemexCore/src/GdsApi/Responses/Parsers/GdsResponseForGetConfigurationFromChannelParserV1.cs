/*
 * Parses a version 1 getConfiguration reply describing a channel into a
 * GdsResponseForGetConfigurationFromChannel. It reuses the configuration parser base class for the
 * request serializer, the object element and the common name, id, URN, type, enabled and visible
 * fields. It then adds channel type, extended type, a flat metadata map and a two-level parameter
 * map keyed first by set and then by key. Repeated set and key pairs in the parameters are logged
 * and dropped.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Selsatia.Sollemex.Core.GdsApi.Requests.Serializers;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.GdsApi.Responses.Parsers {
    public class GdsResponseForGetConfigurationFromChannelParserV1 : GdsResponseForGetConfigurationParserV1 {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(GdsResponseForGetConfigurationFromChannelParserV1));

        public GdsResponseForGetConfigurationFromChannelParserV1(GdsRequestToGetConfigurationSerializerV1 serializer) : base(serializer) {
        }

        /// <summary>
        /// Identifier list this subclass supplies to its base class, holding the single entry
        /// CHANNEL.
        /// </summary>
        protected override string[] TypeIdentifier => new string[] {
            "CHANNEL"
        };

        public override IGdsResponse Parse(XDocument response) {
            #region Xml Elements
            // Every field below except version, error and request is read relative to this
            // element, which is why the channel-specific paths start with "./".
            var statusDefinition = GetObjectElement(response);
            #endregion

            return new GdsResponseForGetConfigurationFromChannel {
                Version = ParserVersion(response.XPathSelectElement("/response/version")),
                Error = ParseError(response.XPathSelectElement("/response/error")),
                Request = RequestSerializer.Parse(response.XPathSelectElement("/response/request")),
                Name = ParseName(statusDefinition),
                Id = ParseId(statusDefinition),
                Urn = ParseUrn(statusDefinition),
                Type = ParseType(statusDefinition),
                Enabled = ParseEnabled(statusDefinition),
                Visible = ParseVisible(statusDefinition),
                ChannelType = statusDefinition.XPathSelectElement("./channelType")?.Value,
                ExtendedType = statusDefinition.XPathSelectElement("./extendedType")?.Value,
                MetaData = ParseMetaData(statusDefinition.XPathSelectElement("./metadata")),
                Parameters = ParseParameters(statusDefinition.XPathSelectElement("./parameters")),
            };
        }

        /// <summary>
        /// Builds the metadata map from the data children of the metadata element, each with key
        /// and value children. A null metadata element yields an empty dictionary. Entries whose
        /// key is missing, empty or whitespace are skipped, and a missing value is stored as null.
        /// </summary>
        private IDictionary<string, string> ParseMetaData(XElement metaData) {
            IDictionary<string, string> result = new Dictionary<string, string>();
            foreach (var data in (metaData?.Elements("data")) ?? new XElement[0]) {
                var key = data.Element(XmlTag.Key)?.Value;
                var value = data.Element(XmlTag.Value)?.Value;
                if (!string.IsNullOrWhiteSpace(key)) {
                    result.Add(new KeyValuePair<string, string>(key, value));
                }
            }

            return result;
        }

        /// <summary>
        /// Groups parameter elements by their set text and then by key, so set "a" with keys "x"
        /// and "y" gives result["a"] holding two entries. The inner dictionary for a set is created
        /// on its first occurrence.
        /// </summary>
        private IDictionary<string, IDictionary<string, string>> ParseParameters(XElement parameters) {
            var result = new Dictionary<string, IDictionary<string, string>>();
            foreach (var parameter in from parameter in (parameters?.Elements("parameter")) ?? new XElement[0]
                                      let set = parameter.Element(XmlTag.Set)?.Value
                                      let key = parameter.Element(XmlTag.Key)?.Value
                                      let value = parameter.Element(XmlTag.Value)?.Value
                                      select new { Set = set, Key = key, Value = value }) {
                if (!result.ContainsKey(parameter.Set))
                    result.Add(parameter.Set, new Dictionary<string, string>());

                // When the same set and key appear again, the first value stays and the later one
                // is only logged, so the order in the XML decides which value wins.
                if (result[parameter.Set].ContainsKey(parameter.Key)) {
                    Log.Warn(parameter.Set + "." + parameter.Key + " was given multiple times (last found value " + parameter.Value + ").");
                    continue;
                }

                result[parameter.Set].Add(parameter.Key, parameter.Value);
            }

            return result;
        }

        private struct XmlTag {
            public const string ChannelType = "channelType";
            public const string ExtendedType = "extendedType";
            public const string Metadata = "metadata";
            public const string Data = "data";
            public const string Key = "key";
            public const string Value = "value";
            public const string Parameters = "parameters";
            public const string Parameter = "parameter";
            public const string Set = "set";
        }
    }
}
