/*
 * Converts a device configuration response into a GdsResponseForGetDeviceConfiguration. After
 * reading version, error and request, Parse stops if the error code is non-zero. Otherwise it
 * flattens the deviceConfig element into two tables: ipc holds the leaf children of the ipc
 * element, and nonIpc holds the leaf children of every child and qualifying grandchild group. Each
 * network, naming, NTP and time property is taken from ipc first and, when absent there, from a
 * fixed group and key in nonIpc. XmlConvert turns the text into bool or int where needed.
 */
namespace Selsatia.Sollemex.Core.GdsApi.Responses.Parsers
{
	using System;
	using Contracts.GdsApi.Responses;
	using Selsatia.Sollemex.Core.GdsApi.Requests;
	using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests.Serializers;
	using GdsApi.Requests.Serializers;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml.Linq;
	using System.Xml.XPath;

	public class GdsResponseForGetDeviceConfigurationParserV1 : GdsResponseParserBaseV1
	{
		public GdsResponseForGetDeviceConfigurationParserV1(GdsRequestToGetDeviceConfigurationSerializerV1 serializer)
		{
			RequestSerializer = serializer;
		}

		#region RequestSerializer

		protected override IGdsRequestSerializer RequestSerializer { get; }

		#endregion

		public override IGdsResponse Parse(XDocument response)
		{
			var deviceConfiguration = response.XPathSelectElement($"/{RootXmlTag.Response}/{XmlTag.DeviceConfiguration}");
			var version = ParserVersion(response.XPathSelectElement("/response/version"));
			var gdsResponseError = ParseError(response.XPathSelectElement("/response/error"));
			// The cast needs the injected serializer to return a
			// GdsRequestToGetDeviceConfiguration or null; any other request type throws
			// InvalidCastException.
			var request = (GdsRequestToGetDeviceConfiguration)RequestSerializer.Parse(response.XPathSelectElement("/response/request"));

			// A missing or non-numeric code comes back from ParseError as -1, so it also takes
			// this branch. The result then carries no configuration data, and deviceConfig is
			// never read.
			if (gdsResponseError.Code != 0)
			{	
				return new GdsResponseForGetDeviceConfiguration
				{
					Version = version,
					Error = gdsResponseError,
					Request = request
				};
			}

			var ipc = ParseElement(deviceConfiguration.Element(XmlTag.Ipc));
			// This covers every child of deviceConfig, including the ipc element, so nonIpc may
			// also hold an "ipc" entry.
			var nonIpc = ParseElements(deviceConfiguration);
			// ipc wins over nonIpc. With <ipc><IpAddress>a</IpAddress></ipc> and
			// <common><ipAddress>b</ipAddress></common>, IpAddress is "a"; without the ipc entry
			// it is "b". FactoryPasswordActive, Time and UtcTime come only from ipc, and
			// FactoryPasswordActive defaults to false.
			return new GdsResponseForGetDeviceConfiguration
			{
				Version = version,
				Error = gdsResponseError,
				Request = request,
				Ipc = ipc,
				NonIpc = nonIpc,
				IpAddress = GetDictionaryValue(ipc, XmlTag.IpcIpAddress) ?? GetSubDictionaryValue(nonIpc, XmlTag.Common, XmlTag.CommonIpAddress),
				SubnetMask = GetDictionaryValue(ipc, XmlTag.IpcSubnetMask) ?? GetSubDictionaryValue(nonIpc, XmlTag.Common, XmlTag.CommonSubnetMask),
				Dhcp = GetCastedValue(System.Xml.XmlConvert.ToBoolean, GetDictionaryValue(ipc, XmlTag.IpcDhcp) ?? GetSubDictionaryValue(nonIpc, XmlTag.Common, XmlTag.CommonDhcp)),
				DefaultGateway = GetDictionaryValue(ipc, XmlTag.IpcDefaultGateway) ?? GetSubDictionaryValue(nonIpc, XmlTag.Common, XmlTag.CommonDefaultGateway),
				NameServer = GetDictionaryValue(ipc, XmlTag.IpcNameServer) ?? GetSubDictionaryValue(nonIpc, XmlTag.Common, XmlTag.CommonNameServer),
				NameServer2 = GetDictionaryValue(ipc, XmlTag.IpcNameServer2) ?? GetSubDictionaryValue(nonIpc, XmlTag.Common, XmlTag.CommonNameServer2),
				EntityName = GetDictionaryValue(ipc, XmlTag.IpcEntityName) ?? GetSubDictionaryValue(nonIpc, XmlTag.DeviceStackConfigGeneral, XmlTag.DeviceStackConfigGeneralEntityName),
				FactoryPasswordActive = GetCastedValue(System.Xml.XmlConvert.ToBoolean, GetDictionaryValue(ipc, XmlTag.FactoryPasswordActive)) ?? default(bool),
				LogicalName = GetDictionaryValue(ipc, XmlTag.IpcLogicalName) ?? GetSubDictionaryValue(nonIpc, XmlTag.DeviceStackConfigGeneral, XmlTag.DeviceStackConfigGeneralLogicalName),
				ProjectId = GetDictionaryValue(ipc, XmlTag.IpcProject) ?? GetSubDictionaryValue(nonIpc, XmlTag.DeviceStackConfigGeneral, XmlTag.DeviceStackConfigGeneralProject),
				Ntp = GetCastedValue(System.Xml.XmlConvert.ToBoolean, GetDictionaryValue(ipc, XmlTag.IpcNtp) ?? GetSubDictionaryValue(nonIpc, XmlTag.DeviceStackConfigNtp, XmlTag.DeviceStackConfigNtpEnabled)),
				NtpInterval = GetCastedValue(System.Xml.XmlConvert.ToInt32, GetDictionaryValue(ipc, XmlTag.IpcNtpInterval) ?? GetSubDictionaryValue(nonIpc, XmlTag.DeviceStackConfigNtp, XmlTag.DeviceStackConfigNtpInterval)),
				NtpServerAddress = GetDictionaryValue(ipc, XmlTag.IpcNtpServerAddress) ?? GetSubDictionaryValue(nonIpc, XmlTag.DeviceStackConfigNtp, XmlTag.DeviceStackConfigNtpServerAddress),
				TimeZoneId = GetCastedValue(System.Xml.XmlConvert.ToInt32, GetDictionaryValue(ipc, XmlTag.IpcTimeZoneId) ?? GetSubDictionaryValue(nonIpc, XmlTag.DeviceStackConfigTime, XmlTag.DeviceStackConfigTimeZoneId)),
				Time = GetDictionaryValue(ipc, XmlTag.IpcTime),
				UtcTime = GetDictionaryValue(ipc, XmlTag.IpcUtcTime)
			};
		}

		/// <summary>
		/// Returns null for missing text, so absent settings stay null. Otherwise it applies the
		/// converter, so ToInt32 on "60" gives 60; the converter's exception passes through for
		/// text it cannot read.
		/// </summary>
		private static T? GetCastedValue<T>(Func<string, T> getXmlValue, string value)
			where T : struct
		{
			return value == null ? null as T? : getXmlValue(value);
		}

		/// <summary>
		/// Null-tolerant lookup: a null table or an absent key gives null instead of a
		/// KeyNotFoundException.
		/// </summary>
		private static string GetDictionaryValue(IDictionary<string, string> dictionary, string key)
		{
			if (dictionary == null)
			{
				return null;
			}

			if (!dictionary.ContainsKey(key))
			{
				return null;
			}

			return dictionary[key];
		}

		/// <summary>
		/// Two-level form of GetDictionaryValue: returns table[key][subKey], or null when the
		/// table, the group or the entry is missing.
		/// </summary>
		private static string GetSubDictionaryValue(IDictionary<string, IDictionary<string, string>> dictionary, string key, string subKey)
		{
			if (dictionary == null)
			{
				return null;
			}
			
			if (!dictionary.ContainsKey(key))
			{
				return null;
			}

			return GetDictionaryValue(dictionary[key], subKey);
		}

		/// <summary>
		/// Flattens at most two levels below element. Each child's leaf children become
		/// values[childName]. Each grandchild that has children of its own has its leaf children
		/// stored under childName plus the grandchild name with its first letter upper-cased, so
		/// common/dns gives "commonDns". Deeper nesting is dropped, and groups without leaf
		/// children are not added.
		/// </summary>
		private IDictionary<string, IDictionary<string, string>> ParseElements(XElement element)
		{
			IDictionary<string, IDictionary<string, string>> values = new Dictionary<string, IDictionary<string, string>>();
			foreach (XElement subElement in element.Elements())
			{
				var name = subElement.Name.LocalName;
				var elementValue = ParseElement(subElement);
				if (elementValue != null && elementValue.Any())
				{
					// Dictionary.Add throws if two siblings share a name or if a combined name
					// equals a key already present.
					values.Add(name, elementValue);
				}
					
				foreach (XElement subSubElement in subElement.Elements().Where(subSubElement => subSubElement.HasElements))
				{
					var subName = subSubElement.Name.LocalName;
					subName = name + subName.Substring(0, 1).ToUpper() + subName.Substring(1);
					var subElementValue = ParseElement(subSubElement);
					if (subElementValue != null && subElementValue.Any())
					{
						values.Add(subName, subElementValue);
					}
				}
			}

			// An empty result is returned as null, which GetSubDictionaryValue treats as missing.
			return values.Any()?values:null;
		}

		/// <summary>
		/// Collects the leaf children of element by local name and ignores nested children. An
		/// empty leaf stores "". A null element, or one without leaves, gives null. Repeated leaf
		/// names make Add throw.
		/// </summary>
		private IDictionary<string, string> ParseElement(XElement element)
		{
			IDictionary<string, string> values = new Dictionary<string, string>();
			foreach (XElement subElement in element?.Elements() ?? new XElement[]{})
			{
				if (!subElement.HasElements)
				{
					values.Add(subElement.Name.LocalName, subElement.Value);
				}
			}

			return values.Any()?values:null;
		}

		#region XmlTag

			/// <summary>
			/// Ipc* names are keys inside the ipc element; the other names are group and key names
			/// looked up in nonIpc.
			/// </summary>
			private struct XmlTag
			{
				public const string DeviceConfiguration = "deviceConfig";
				public const string Ipc = "ipc";
				public const string IpcIpAddress = "IpAddress";
				public const string IpcSubnetMask = "SubnetMask";
				public const string IpcDhcp = "Dhcp";
				public const string IpcDefaultGateway = "DefaultGateway";
				public const string IpcNameServer = "NameServer";
				public const string IpcNameServer2 = "NameServer2";
				public const string IpcEntityName = "AppDeviceName";
				public const string IpcLogicalName = "DeviceName";
				public const string IpcProject = "Project";
				public const string IpcNtp = "Ntp";
				public const string IpcNtpInterval = "NtpInterval";
				public const string IpcNtpServerAddress = "NtpServerAddress";
				public const string IpcTimeZoneId = "TimeZoneID";
				public const string IpcTime = "Time";
				public const string IpcUtcTime = "UtcTime";
				public const string Common = "common";
				public const string CommonIpAddress = "ipAddress";
				public const string CommonSubnetMask = "subnetMask";
				public const string CommonDhcp = "dhcp";
				public const string CommonDefaultGateway = "defaultGateway";
				public const string CommonNameServer = "dnsServer";
				public const string CommonNameServer2 = "dnsServer2";
				public const string DeviceStackConfigGeneral = "deviceStackConfigGeneral";
				public const string DeviceStackConfigGeneralEntityName = "appDeviceName";
				public const string DeviceStackConfigGeneralLogicalName = "deviceName";
				public const string DeviceStackConfigGeneralProject = "project";
				public const string DeviceStackConfigNtp = "deviceStackConfigNtp";
				public const string DeviceStackConfigNtpEnabled = "enabled";
				public const string DeviceStackConfigNtpInterval = "interval";
				public const string DeviceStackConfigNtpServerAddress = "server";
				public const string DeviceStackConfigTime = "deviceStackConfigTime";
				public const string DeviceStackConfigTimeZoneId = "timeZoneId";
				public const string FactoryPasswordActive = "FddpActive";
			}

		#endregion
	}
}
