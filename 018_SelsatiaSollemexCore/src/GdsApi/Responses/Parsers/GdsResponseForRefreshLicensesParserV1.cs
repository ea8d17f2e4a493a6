/*
 * Parses a version 1 refreshLicenses reply into a GdsResponseForRefreshLicenses holding version,
 * error and the echoed request. No other fields are read from the reply.
 */
using System.Xml.Linq;
using System.Xml.XPath;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests.Serializers;
using Selsatia.Sollemex.Core.GdsApi.Requests.Serializers;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests;
using ContractRequest = Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;


namespace Selsatia.Sollemex.Core.GdsApi.Responses.Parsers {
    public class GdsResponseForRefreshLicensesParserV1 : GdsResponseParserBaseV1 {
        public GdsResponseForRefreshLicensesParserV1(GdsRequestToRefreshLicensesSerializerV1 serializer) {
            this.RequestSerializer = serializer;
        }


        protected override IGdsRequestSerializer RequestSerializer { get; }


        public override IGdsResponse Parse(XDocument response) {
            // The request element is parsed twice. If the second result implements
            // IGdsRequestToRefreshLicenses it becomes Request; otherwise the first, plainly parsed
            // result is used, so a request of another type still ends up in Request.
            var responseRequest = this.RequestSerializer.Parse(response.XPathSelectElement("/response/request"));
            var serializdRequest = this.RequestSerializer.Parse(response.XPathSelectElement("/response/request")) as IGdsRequestToRefreshLicenses;

            return new GdsResponseForRefreshLicenses {
                Version = ParserVersion(response.XPathSelectElement("/response/version")),
                Error = ParseError(response.XPathSelectElement("/response/error")),
                Request = (ContractRequest.IGdsRequest) serializdRequest ?? responseRequest
            };
        }
    }
}
