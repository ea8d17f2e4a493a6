/*
 * Parses a set message format response, which holds only the common version, error and echoed
 * request fields.
 */
namespace Selsatia.Sollemex.Core.GdsApi.Responses.Parsers
{
	using Contracts.GdsApi.Responses;
	using GdsApi.Requests.Serializers;
	using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests.Serializers;
	using System.Xml.Linq;
	using System.Xml.XPath;

	public class GdsResponseForSetMessageFormatParserV1 : GdsResponseParserBaseV1
	{

		public GdsResponseForSetMessageFormatParserV1(GdsRequestToSetMessageFormatSerializerV1 serializer)
		{
			RequestSerializer = serializer;
		}

		#region RequestSerializer

		protected override IGdsRequestSerializer RequestSerializer { get; }

		#endregion

		public override IGdsResponse Parse(XDocument response)
		{
			// No payload is read, so Error carries the outcome; its code is -1 when the code
			// element is missing or not an integer.
			return new GdsResponseForSetMessageFormat
			{
				Version = ParserVersion(response.XPathSelectElement("/response/version")),
				Error = ParseError(response.XPathSelectElement("/response/error")),
				Request = RequestSerializer.Parse(response.XPathSelectElement("/response/request"))
			};
		}
	}
}
