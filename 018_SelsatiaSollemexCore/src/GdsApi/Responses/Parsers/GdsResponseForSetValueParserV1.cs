/*
 * Parses a set value response. It adds the id, urn and value found directly under /response to the
 * common version, error and request fields.
 */
namespace Selsatia.Sollemex.Core.GdsApi.Responses.Parsers
{
	using Contracts.GdsApi.Responses;
	using GdsApi.Requests.Serializers;
	using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests.Serializers;
	using System.Xml.Linq;
	using System.Xml.XPath;

	public class GdsResponseForSetValueParserV1 : GdsResponseParserBaseV1
	{
		public GdsResponseForSetValueParserV1(GdsRequestToSetValueSerializerV1 serializer)
		{
			RequestSerializer = serializer;
		}

		#region RequestSerializer

		protected override IGdsRequestSerializer RequestSerializer { get; }

		#endregion

		public override IGdsResponse Parse(XDocument response)
		{
			// An absent id becomes 0, and an absent urn or value becomes null. No valueState is
			// read, unlike in the get value parser.
			return new GdsResponseForSetValue
			{
				Version = ParserVersion(response.XPathSelectElement("/response/version")),
				Error = ParseError(response.XPathSelectElement("/response/error")),
				Request = RequestSerializer.Parse(response.XPathSelectElement("/response/request")),
				Id = System.Xml.XmlConvert.ToInt32(response.XPathSelectElement("/response/id")?.Value ?? "0"),
				Urn = response.XPathSelectElement("/response/urn")?.Value,
				Value = response.XPathSelectElement("/response/value")?.Value,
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
			}

		#endregion
	}
}
