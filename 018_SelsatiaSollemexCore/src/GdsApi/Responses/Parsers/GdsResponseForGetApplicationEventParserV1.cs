/*
 * Converts a version 1 XML reply for an application event request into a
 * GdsResponseForGetApplicationEvent. It takes version, error and the echoed request like the other
 * version 1 parsers, plus the requestId text.
 */
using System.Xml.Linq;
using System.Xml.XPath;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests.Serializers;
using Selsatia.Sollemex.Core.GdsApi.Requests.Serializers;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

namespace Selsatia.Sollemex.Core.GdsApi.Responses.Parsers {
    internal class GdsResponseForGetApplicationEventParserV1 : GdsResponseParserBaseV1 {
        public GdsResponseForGetApplicationEventParserV1(GdsRequestToGetApplicationEventSerializerV1 serializer) {
            this.RequestSerializer = serializer;
        }

        protected override IGdsRequestSerializer RequestSerializer { get; }

        /// <summary>
        /// RequestId stays null when the reply has no requestId element. The order of the
        /// initializer entries does not matter, since each one reads the document on its own.
        /// </summary>
        public override IGdsResponse Parse(XDocument response) {
            return new GdsResponseForGetApplicationEvent {
                Error = ParseError(response.XPathSelectElement("/response/error")),
                Request = RequestSerializer.Parse(response.XPathSelectElement("/response/request")),
                Version = ParserVersion(response.XPathSelectElement("/response/version")),
                RequestId = response.XPathSelectElement("/response/requestId")?.Value
            };
        }
    }
}
