/*
 * Turns a configuration response whose object type is DEVICE into a
 * GdsResponseForGetConfigurationFromDevice. The base class supplies the type check in CanParse and
 * the readers for the common object fields. This class adds the device type and a table of
 * parameters. Parse builds that table once from the object's parameters element and hands it to
 * the result and to the two alarm helpers, which look up the Alarm set in it.
 */
namespace Selsatia.Sollemex.Core.GdsApi.Responses.Parsers
{
	using System.Collections.Generic;
	using System.Xml.Linq;
	using System.Xml.XPath;
	using Contracts.GdsApi.Responses;
	using GdsApi.Requests.Serializers;
	using Newtonsoft.Json.Linq;

	public class GdsResponseForGetConfigurationFromDeviceParserV1 : GdsResponseForGetConfigurationParserV1
	{
		public GdsResponseForGetConfigurationFromDeviceParserV1(GdsRequestToGetConfigurationSerializerV1 serializer)
			: base(serializer)
		{
		}

		#region TypeIdentifier

		/// <summary>
		/// The base class compares these names with /response/object/type ignoring case, so
		/// "device" or "Device" also selects this parser.
		/// </summary>
		protected override string[] TypeIdentifier
		{
			get
			{
				return new[]
				{
					"DEVICE"
				};
			}
		}

		#endregion

		public override IGdsResponse Parse(XDocument response)
		{
			var @object = GetObjectElement(response);
			// The table is built before the result so that Parameters and both alarm lookups share
			// it. A missing object or parameters element gives an empty table.
			var parameters = ParseParameters(@object?.XPathSelectElement("./parameters"));
			return new GdsResponseForGetConfigurationFromDevice
			{
				Version = ParserVersion(response.XPathSelectElement("/response/version")),
				Error = ParseError(response.XPathSelectElement("/response/error")),
				Request = RequestSerializer.Parse(response.XPathSelectElement("/response/request")),
				Name = ParseName(@object),
				Id = ParseId(@object),
				Urn = ParseUrn(@object),
				Type = ParseType(@object),
				Enabled = ParseEnabled(@object),
				Visible = ParseVisible(@object),
				DeviceType = @object?.XPathSelectElement("./deviceType")?.Value,
				Parameters = parameters,
				AlarmHardwareId = GetAlarmHardwareId(parameters),
				AlarmLearnedComponents = GetAlarmLearnedComponents(parameters)
			};
		}

		/// <summary>
		/// Returns table["Alarm"]["HardwareId"], or null when the table, the Alarm set or the key
		/// is missing.
		/// </summary>
		private string GetAlarmHardwareId(IDictionary<string, IDictionary<string, string>> parameters)
		{
			if (parameters == null)
			{
				return null;
			}

			if (!parameters.ContainsKey(XmlTag.AlarmParameterSet))
			{
				return null;
			}

			if (!parameters[XmlTag.AlarmParameterSet].ContainsKey(XmlTag.AlarmHardwareId))
			{
				return null;
			}

			return parameters[XmlTag.AlarmParameterSet][XmlTag.AlarmHardwareId];
		}

		/// <summary>
		/// Reads Alarm/LearnedComponents as a JSON array of strings, so ["a","b"] gives two
		/// entries. A missing table, set or key, or blank text, gives an empty array. Text that is
		/// not a JSON array makes JArray.Parse throw.
		/// </summary>
		private IEnumerable<string> GetAlarmLearnedComponents(IDictionary<string, IDictionary<string, string>> parameters)
		{
			var learnedComponents = parameters != null && parameters.ContainsKey(XmlTag.AlarmParameterSet)
				? parameters[XmlTag.AlarmParameterSet].ContainsKey(XmlTag.AlarmLearnedComponents)
					? parameters[XmlTag.AlarmParameterSet][XmlTag.AlarmLearnedComponents]
					: null
				: null;
			if (string.IsNullOrWhiteSpace(learnedComponents))
			{
				return new string[]{};
			}

			return JArray.Parse(learnedComponents).ToObject<IEnumerable<string>>();
		}

		/// <summary>
		/// Groups each parameter child by its set and key, so
		/// &lt;set&gt;Alarm&lt;/set&gt;&lt;key&gt;HardwareId&lt;/key&gt;&lt;value&gt;abc&lt;/value&gt;
		/// lands at table["Alarm"]["HardwareId"] = "abc". Entries with a blank set or key are
		/// skipped, a missing value element stores null, and lookups are case-sensitive.
		/// </summary>
		private IDictionary<string, IDictionary<string, string>> ParseParameters(XElement parameters)
		{
			IDictionary<string, IDictionary<string, string>> parameterList = new Dictionary<string, IDictionary<string, string>>();
			foreach (var parameter in parameters?.Elements(XmlTag.Parameter) ?? new XElement[]{})
			{
				var set = parameter.Element(XmlTag.Set)?.Value;
				var key = parameter.Element(XmlTag.Key)?.Value;

				var value = parameter.Element(XmlTag.Value)?.Value;
				if (!string.IsNullOrWhiteSpace(set) && !string.IsNullOrWhiteSpace(key))
				{
					if (!parameterList.ContainsKey(set))
					{
						parameterList.Add(set, new Dictionary<string, string>());
					}

					// A second entry with the same set and key makes Dictionary.Add throw.
					parameterList[set].Add(new KeyValuePair<string, string>(key, value));
				}
			}

			return parameterList;
		}

		#region XmlTag

			private struct XmlTag
			{
				public const string DeviceType = "deviceType";
				public const string Parameters = "parameters";
				public const string Parameter = "parameter";
				public const string Set = "set";
				public const string Key = "key";
				public const string Value = "value";
				public const string AlarmParameterSet = "Alarm";
				public const string AlarmHardwareId = "HardwareId";
				public const string AlarmLearnedComponents = "LearnedComponents";
			}
				
		#endregion
	}
}
