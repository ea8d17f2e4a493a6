/*
 * Parses a restart response into the common version, error and request fields plus the boolean
 * Return flag.
 */
namespace Selsatia.Sollemex.Core.GdsApi.Responses.Parsers
{
	using Contracts.GdsApi.Responses;
	using GdsApi.Requests.Serializers;
	using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests.Serializers;
	using System.Xml.Linq;
	using System.Xml.XPath;

	public class GdsResponseForRestartParserV1 : GdsResponseParserBaseV1
	{
		/// <summary>
		/// The base CanParse passes the echoed request to this serializer, which decides whether
		/// this parser handles a response.
		/// </summary>
		public GdsResponseForRestartParserV1(GdsRequestToRestartSerializerV1 serializer)
		{
			RequestSerializer = serializer;
		}

		#region RequestSerializer

		protected override IGdsRequestSerializer RequestSerializer { get; }

		#endregion

		public override IGdsResponse Parse(XDocument response)
		{
			// An absent element yields false. Present text must be true, false, 1 or 0, or
			// XmlConvert.ToBoolean throws.
			return new GdsResponseForRestart
			{
				Version = ParserVersion(response.XPathSelectElement("/response/version")),
				Error = ParseError(response.XPathSelectElement("/response/error")),
				Request = RequestSerializer.Parse(response.XPathSelectElement("/response/request")),
				Return = System.Xml.XmlConvert.ToBoolean(response.XPathSelectElement("/response/ return")?.Value ?? "false")
			};
		}

		#region XmlTag

			private struct XmlTag
			{
				public const string Return = " return";
			}

		#endregion
	}
}
