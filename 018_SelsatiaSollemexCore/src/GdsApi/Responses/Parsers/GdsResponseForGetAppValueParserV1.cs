/*
 * Reads a version 1 getAppValue XML reply into a GdsResponseForGetAppValue. The base helpers fill
 * version and error, the injected request serializer rebuilds the echoed request, and the text of
 * /response/value becomes Value.
 */
using System.Xml.Linq;
using System.Xml.XPath;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests.Serializers;
using Selsatia.Sollemex.Core.GdsApi.Requests.Serializers;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

namespace Selsatia.Sollemex.Core.GdsApi.Responses.Parsers {
    public class GdsResponseForGetAppValueParserV1 : GdsResponseParserBaseV1 {
        public GdsResponseForGetAppValueParserV1(GdsRequestToGetAppValueSerializerV1 serializer) {
            this.RequestSerializer = serializer;
        }

        protected override IGdsRequestSerializer RequestSerializer { get; }


        /// <summary>
        /// A missing value element leaves Value null, while an element that is present but empty
        /// gives an empty string.
        /// </summary>
        public override IGdsResponse Parse(XDocument response) {
            return new GdsResponseForGetAppValue {
                Version = ParserVersion(response.XPathSelectElement("/response/version")),
                Error = ParseError(response.XPathSelectElement("/response/error")),
                Request = RequestSerializer.Parse(response.XPathSelectElement("/response/request")),
                Value = response.XPathSelectElement("/response/value")?.Value
            };
        }


        private struct XmlTag {
            public const string Value = "value";
        }
    }
}
