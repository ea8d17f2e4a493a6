/*
 * Parses a process view response into three entry lists, for devices, channels and datapoints.
 * Parse reads /response/processView once. ParseProcessView then picks, for each list, the entries
 * named entryName inside the group named groupName and maps id, urn, state and valueState for
 * each.
 */
namespace Selsatia.Sollemex.Core.GdsApi.Responses.Parsers
{
	using Contracts.GdsApi.Responses;
	using GdsApi.Requests.Serializers;
	using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests.Serializers;
	using System.Collections.Generic;
	using System.Xml.Linq;
	using System.Xml.XPath;

	public class GdsResponseForGetProcessViewParserV1 : GdsResponseParserBaseV1
	{
		public GdsResponseForGetProcessViewParserV1(GdsRequestToGetProcessViewSerializerV1 serializer)
		{
			RequestSerializer = serializer;
		}

		#region RequestSerializer

		protected override IGdsRequestSerializer RequestSerializer { get; }

		#endregion

		public override IGdsResponse Parse(XDocument response)
		{
			var processView = response.XPathSelectElement("/response/processView");
			return new GdsResponseForGetProcessView
			{
				Version = ParserVersion(response.XPathSelectElement("/response/version")),
				Error = ParseError(response.XPathSelectElement("/response/error")),
				Request = RequestSerializer.Parse(response.XPathSelectElement("/response/request")),
				Devices = ParseProcessView(XmlTag.Devices, XmlTag.Device, processView),
				Channels = ParseProcessView(XmlTag.Channels, XmlTag.Channel, processView),
				DataPoints = ParseProcessView(XmlTag.DataPoints, XmlTag.DataPoint, processView)
			};
		}

		/// <summary>
		/// A missing processView or group element gives an empty list, not null, so a response with
		/// no &lt;datapoints&gt; element yields DataPoints with zero entries.
		/// </summary>
		private IEnumerable<IGdsProcessViewEntry> ParseProcessView(string groupName, string entryName, XElement processView)
		{
			IList<IGdsProcessViewEntry> entries = new List<IGdsProcessViewEntry>();
			foreach (var entry in processView?.Element(groupName)?.Elements(entryName) ?? new XElement[]{})
			{
				// An entry without id gets Id -1, and a non-numeric id makes XmlConvert.ToInt32
				// throw. Urn, state and valueState stay null when their elements are missing.
				entries.Add(new GdsProcessViewEntry
				{
					Id = System.Xml.XmlConvert.ToInt32(entry.Element(XmlTag.Id)?.Value ?? "-1"),
					Urn = entry.Element(XmlTag.Urn)?.Value,
					State = entry.Element(XmlTag.State)?.Value,
					ValueState = entry.Element(XmlTag.ValueState)?.Value
				});
			}

			return entries;
		}
			

		#region XmlTag

			private struct XmlTag
			{
				public const string ProcessView = "processView";
				public const string Devices = "devices";
				public const string Device = "device";
				public const string Channels = "channels";
				/// <summary>
				/// Datapoint entries use the short element name dp.
				/// </summary>
				public const string Channel = "channel";
				public const string DataPoints = "datapoints";
				public const string DataPoint = "dp";
				public const string Id = "id";
				public const string Urn = "urn";
				public const string State = "state";
				public const string ValueState = "valueState";
			}
		#endregion

	}
}
