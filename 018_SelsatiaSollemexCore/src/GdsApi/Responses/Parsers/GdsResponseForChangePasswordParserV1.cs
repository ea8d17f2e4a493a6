/*
 * Turns a version 1 XML reply to a password change into a GdsResponseForChangePassword, filling
 * only the version, error and echoed request from the fixed paths /response/version,
 * /response/error and /response/request.
 */
using System.Xml.Linq;
using System.Xml.XPath;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests.Serializers;
using Selsatia.Sollemex.Core.GdsApi.Requests.Serializers;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;


namespace Selsatia.Sollemex.Core.GdsApi.Responses.Parsers {
    public class GdsResponseForChangePasswordParserV1 : GdsResponseParserBaseV1 {
        /// <summary>
        /// The injected serializer is the one Parse uses to rebuild the echoed request element into
        /// a request object.
        /// </summary>
        public GdsResponseForChangePasswordParserV1(GdsRequestToChangePasswordSerializerV1 serializer) {
            this.RequestSerializer = serializer;
        }

        protected override IGdsRequestSerializer RequestSerializer { get; }

        public override IGdsResponse Parse(XDocument response) {
            return new GdsResponseForChangePassword {
                Version = ParserVersion(response.XPathSelectElement("/response/version")),
                Error = ParseError(response.XPathSelectElement("/response/error")),
                Request = RequestSerializer.Parse(response.XPathSelectElement("/response/request"))
            };
        }
    }
}
