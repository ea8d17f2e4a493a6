/*
 * Parses a set device configuration response into the common fields plus RestartRequired.
 */
namespace Selsatia.Sollemex.Core.GdsApi.Responses.Parsers
{
	using Contracts.GdsApi.Responses;
	using GdsApi.Requests.Serializers;
	using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests.Serializers;
	using System.Xml.Linq;
	using System.Xml.XPath;

	public class GdsResponseForSetDeviceConfigurationParserV1 : GdsResponseParserBaseV1
	{
		/// <summary>
		/// The base CanParse passes the echoed request to this serializer, which decides whether
		/// this parser claims a response.
		/// </summary>
		public GdsResponseForSetDeviceConfigurationParserV1(GdsRequestToSetDeviceConfigurationSerializerV1 serializer)
		{
			RequestSerializer = serializer;
		}

		#region RequestSerializer

		protected override IGdsRequestSerializer RequestSerializer { get; }

		#endregion

		public override IGdsResponse Parse(XDocument response)
		{
			// RestartRequired is false when /response/restartRequired is absent. Otherwise its
			// text goes through XmlConvert.ToBoolean, so "1" gives true and unexpected text
			// throws.
			return new GdsResponseForSetDeviceConfiguration
			{
				Version = ParserVersion(response.XPathSelectElement("/response/version")),
				Error = ParseError(response.XPathSelectElement("/response/error")),
				Request = RequestSerializer.Parse(response.XPathSelectElement("/response/request")),
				RestartRequired = System.Xml.XmlConvert.ToBoolean(response.XPathSelectElement("/response/restartRequired")?.Value ?? "false")
			};
		}

		#region XmlTag

			private struct XmlTag
			{
				public const string RestartRequired = "restartRequired";
			}

		#endregion
	}
}
