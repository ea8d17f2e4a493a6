/*
 * Parses a get value response. It reads id, urn, value and valueState directly under /response,
 * alongside the version, error and echoed request that the base class helpers decode.
 */
namespace Selsatia.Sollemex.Core.GdsApi.Responses.Parsers
{
	using Contracts.GdsApi.Responses;
	using GdsApi.Requests.Serializers;
	using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests.Serializers;
	using System.Xml.Linq;
	using System.Xml.XPath;

	public class GdsResponseForGetValueParserV1 : GdsResponseParserBaseV1
	{
		public GdsResponseForGetValueParserV1(GdsRequestToGetValueSerializerV1 serializer)
		{
			RequestSerializer = serializer;
		}

		#region RequestSerializer

		protected override IGdsRequestSerializer RequestSerializer { get; }

		#endregion

		public override IGdsResponse Parse(XDocument response)
		{
			// Missing elements give Id 0 and null strings. An id that is present but not an
			// integer makes XmlConvert.ToInt32 throw.
			return new GdsResponseForGetValue
			{
				Version = ParserVersion(response.XPathSelectElement("/response/version")),
				Error = ParseError(response.XPathSelectElement("/response/error")),
				Request = RequestSerializer.Parse(response.XPathSelectElement("/response/request")),
				Id = System.Xml.XmlConvert.ToInt32(response.XPathSelectElement("/response/id")?.Value ?? "0"),
				Urn = response.XPathSelectElement("/response/urn")?.Value,
				Value = response.XPathSelectElement("/response/value")?.Value,
				ValueState = response.XPathSelectElement("/response/valueState")?.Value
			};
		}

		#region XmlTag

			/// <summary>
			/// These names match the literals in the XPath strings used by Parse.
			/// </summary>
			private struct XmlTag
			{
				public const string Id = "id";
				public const string Urn = "urn";
				public const string Value = "value";
				public const string ValueState = "valueState";
			}

		#endregion
	}
}
