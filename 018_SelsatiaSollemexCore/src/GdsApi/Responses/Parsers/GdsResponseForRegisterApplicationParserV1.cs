/*
 * Parses a register application response, which carries only the common parts: version, error and
 * the echoed request. The base class helpers and the injected
 * GdsRequestToRegisterApplicationSerializerV1 decode them.
 */
namespace Selsatia.Sollemex.Core.GdsApi.Responses.Parsers
{
	using Contracts.GdsApi.Responses;
	using GdsApi.Requests.Serializers;
	using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests.Serializers;
	using System.Xml.Linq;
	using System.Xml.XPath;

	public class GdsResponseForRegisterApplicationParserV1 : GdsResponseParserBaseV1
	{
		/// <summary>
		/// The injected serializer also drives CanParse in the base class, so it decides which
		/// responses this parser accepts.
		/// </summary>
		public GdsResponseForRegisterApplicationParserV1(GdsRequestToRegisterApplicationSerializerV1 serializer)
		{
			RequestSerializer = serializer;
		}

		#region RequestSerializer

		protected override IGdsRequestSerializer RequestSerializer { get; }

		#endregion

		public override IGdsResponse Parse(XDocument response)
		{
			return new GdsResponseForRegisterApplication
			{
				Version = ParserVersion(response.XPathSelectElement("/response/version")),
				Error = ParseError(response.XPathSelectElement("/response/error")),
				Request = RequestSerializer.Parse(response.XPathSelectElement("/response/request"))
			};
		}
	}
}
