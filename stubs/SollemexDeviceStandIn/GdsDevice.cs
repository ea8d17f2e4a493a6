// Stand-in for a device (not rebuilt): answers the GDS API requests that Sollemex.Core sends (XML
// <request><command>..</command>..<requestId>..</requestId></request>) from its own state: data point values set
// by SetValue and read by GetValue (each change is also sent as a Value event to every client), the configuration
// of the device object and its data points (GetConfiguration), the device configuration SetDeviceConfig stores, the
// registered applications, the message format, and the count of each command it handled, which GetUsageStatistics
// delivers as an application event: an upload message for the host and path the request names, the counts as its
// JSON body. The device holds no licences: GetLicenses answers an empty list.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace SollemexDeviceStandIn
{
	public class GdsDevice : IDisposable
	{
		/// <summary>Error code of a request the device cannot carry out.</summary>
		public const int ErrorUnknownCommand = 1;

		/// <summary>Error code of a data point the device does not hold.</summary>
		public const int ErrorUnknownDataPoint = 2;

		private readonly WebSocketServer server;
		private readonly object stateLock = new object();
		private readonly Dictionary<string, DataPoint> dataPoints = new Dictionary<string, DataPoint>();
		private readonly Dictionary<string, int> commandCounts = new Dictionary<string, int>();
		private readonly HashSet<string> applications = new HashSet<string>();
		private readonly Dictionary<string, string> parameters = new Dictionary<string, string>();
		private XElement deviceConfiguration = new XElement("deviceConfig");

		/// <summary>The id of the configuration object that stands for the device itself.</summary>
		public const int DeviceObjectId = 1000;

		/// <param name="port">The port on 127.0.0.1 (0 picks a free one); clients connect to ws://127.0.0.1:port/gds/api.</param>
		/// <param name="user">With a password, the Basic credentials clients must send.</param>
		/// <param name="password">The password; null accepts every client.</param>
		public GdsDevice(int port = 0, string user = null, string password = null)
		{
			this.server = new WebSocketServer(port, "/gds/api", user, password);
			this.server.MessageReceived += this.OnMessage;
		}

		public string MessageFormat { get; private set; } = "Default";

		/// <summary>The device type its configuration reports.</summary>
		public string DeviceType { get; set; } = "StandIn";

		/// <summary>The configuration that SetDeviceConfig stored last.</summary>
		public XElement DeviceConfiguration
		{
			get { lock (this.stateLock) { return new XElement(this.deviceConfiguration); } }
		}

		/// <summary>Sets a parameter of the device's alarm set, e.g. HardwareId or LearnedComponents.</summary>
		public void SetParameter(string key, string value)
		{
			lock (this.stateLock)
			{
				this.parameters[key] = value;
			}
		}

		public Uri GdsApiUri => new Uri($"ws://127.0.0.1:{this.server.Port}/gds/api");

		public IEnumerable<string> RegisteredApplications
		{
			get { lock (this.stateLock) { return this.applications.ToArray(); } }
		}

		/// <summary>Adds a data point with its protocol id, its urn and a first value.</summary>
		public void AddDataPoint(int id, string urn, string value)
		{
			lock (this.stateLock)
			{
				var dataPoint = new DataPoint { Id = id, Urn = urn, Value = value };
				this.dataPoints[id.ToString()] = dataPoint;
				this.dataPoints[urn] = dataPoint;
			}
		}

		public void Start()
		{
			this.server.Start();
		}

		public void Dispose()
		{
			this.server.Dispose();
		}

		private void OnMessage(WebSocketServer.Connection connection, string message)
		{
			XElement request;
			try
			{
				request = XElement.Parse(message);
			}
			catch (Exception)
			{
				return;
			}

			var command = (string)request.Element("command") ?? string.Empty;
			lock (this.stateLock)
			{
				this.commandCounts[command] = this.commandCounts.TryGetValue(command, out var count) ? count + 1 : 1;
			}

			switch (command)
			{
				case "RegisterApplication":
					lock (this.stateLock)
					{
						this.applications.Add((string)request.Element("applicationId"));
					}

					connection.Send(Response(request).ToString(SaveOptions.DisableFormatting));
					break;
				case "SetMessageFormat":
					this.MessageFormat = (string)request.Element("format") ?? this.MessageFormat;
					connection.Send(Response(request).ToString(SaveOptions.DisableFormatting));
					break;
				case "GetValue":
					connection.Send(this.GetValue(request).ToString(SaveOptions.DisableFormatting));
					break;
				case "SetValue":
					this.SetValue(connection, request);
					break;
				case "GetLicenses":
					connection.Send(Response(request, new XElement("licenses")).ToString(SaveOptions.DisableFormatting));
					break;
				case "RefreshLicenses":
					connection.Send(Response(request).ToString(SaveOptions.DisableFormatting));
					break;
				case "Restart":
					connection.Send(Response(request, new XElement("return", "true")).ToString(SaveOptions.DisableFormatting));
					break;
				case "GetUsageStatistics":
					this.SendUsageStatistics(connection, request);
					break;
				case "GetConfiguration":
					connection.Send(this.GetConfiguration(request).ToString(SaveOptions.DisableFormatting));
					break;
				case "SetDeviceConfig":
					lock (this.stateLock)
					{
						this.deviceConfiguration = new XElement(request.Element("deviceConfig") ?? new XElement("deviceConfig"));
					}

					connection.Send(Response(request, new XElement("restartRequired", "false")).ToString(SaveOptions.DisableFormatting));
					break;
				default:
					connection.Send(Response(request, ErrorUnknownCommand, "Unknown command " + command).ToString(SaveOptions.DisableFormatting));
					break;
			}
		}

		/// <summary>
		/// Object 1000 is the device itself (its type and the parameters of its alarm set); any other object is one of
		/// its data points.
		/// </summary>
		private XElement GetConfiguration(XElement request)
		{
			var objectSpec = request.Element("object") ?? new XElement("object");
			if ((string)objectSpec.Element("id") == DeviceObjectId.ToString())
			{
				lock (this.stateLock)
				{
					var parameters = new XElement("parameters", this.parameters.Select(pair => new XElement("parameter", new XElement("set", "Alarm"), new XElement("key", pair.Key), new XElement("value", pair.Value))));
					return Response(request, ConfigurationObject("Device", DeviceObjectId, "urn:device", "DEVICE", new XElement("deviceType", this.DeviceType), parameters));
				}
			}

			var dataPoint = this.Find(objectSpec);
			if (dataPoint == null)
			{
				return Response(request, ErrorUnknownDataPoint, "Unknown object");
			}

			return Response(request, ConfigurationObject(dataPoint.Urn, dataPoint.Id, dataPoint.Urn, "GDSDP", new XElement("valueType", "string"), new XElement("eventAlways", "false")));
		}

		private static XElement ConfigurationObject(string name, int id, string urn, string type, params object[] content)
		{
			return new XElement("object", new XElement("name", name), new XElement("id", id), new XElement("urn", urn), new XElement("type", type), new XElement("enabled", "true"), new XElement("visible", "true"), content);
		}

		private XElement GetValue(XElement request)
		{
			var dataPoint = this.Find(request);
			if (dataPoint == null)
			{
				return Response(request, ErrorUnknownDataPoint, "Unknown data point");
			}

			lock (this.stateLock)
			{
				return Response(request, new XElement("id", dataPoint.Id), new XElement("urn", dataPoint.Urn), new XElement("value", dataPoint.Value), new XElement("valueState", "value"));
			}
		}

		private void SetValue(WebSocketServer.Connection connection, XElement request)
		{
			var dataPoint = this.Find(request);
			if (dataPoint == null)
			{
				connection.Send(Response(request, ErrorUnknownDataPoint, "Unknown data point").ToString(SaveOptions.DisableFormatting));
				return;
			}

			string old;
			string value = (string)request.Element("value");
			lock (this.stateLock)
			{
				old = dataPoint.Value;
				dataPoint.Value = value;
			}

			connection.Send(Response(request, new XElement("id", dataPoint.Id), new XElement("urn", dataPoint.Urn), new XElement("value", value)).ToString(SaveOptions.DisableFormatting));
			if (old != value)
			{
				this.server.Broadcast(Event("Value", new XElement("value", new XElement("id", dataPoint.Id), new XElement("urn", dataPoint.Urn), new XElement("old", old), new XElement("new", value), new XElement("state", "value"))).ToString(SaveOptions.DisableFormatting));
			}
		}

		/// <summary>
		/// Answers at once with the id of the application event that follows; the event carries the upload message
		/// for the requested host and path, with the command counts as its body.
		/// </summary>
		private void SendUsageStatistics(WebSocketServer.Connection connection, XElement request)
		{
			var eventId = Guid.NewGuid().ToString();
			connection.Send(Response(request, new XElement("requestId", eventId)).ToString(SaveOptions.DisableFormatting));
			XElement statistics;
			lock (this.stateLock)
			{
				var body = "{" + string.Join(",", this.commandCounts.OrderBy(pair => pair.Key).Select(pair => $"\"{pair.Key}\":{pair.Value}")) + "}";
				statistics = new XElement("response", new XElement("Host", (string)request.Element("host")), new XElement("requestTarget", (string)request.Element("path")),
					new XElement("header", new XElement("Content-Type", "application/json")), new XElement("Body", body));
			}

			// The client subscribes to the event once it has the answer, so the event follows a moment later.
			Task.Delay(300).ContinueWith(_ => connection.Send(Event("application", new XElement("application", "UsageStatisticsClient"), new XElement("message", new XElement("requestId", eventId), statistics)).ToString(SaveOptions.DisableFormatting)));
		}

		private DataPoint Find(XElement request)
		{
			var key = (string)request.Element("id") ?? (string)request.Element("urn");
			lock (this.stateLock)
			{
				return key != null && this.dataPoints.TryGetValue(key, out var dataPoint) ? dataPoint : null;
			}
		}

		private static XElement Response(XElement request, params object[] content)
		{
			return Response(request, 0, null, content);
		}

		private static XElement Response(XElement request, int code, string text, params object[] content)
		{
			return new XElement("response", new XElement(request) { Name = "request" }, Version(), new XElement("error", new XElement("code", code), new XElement("text", text ?? string.Empty)), content);
		}

		private static XElement Event(string type, params object[] content)
		{
			return new XElement("event", new XElement("type", type), Version(), new XElement("error", new XElement("code", 0)), content);
		}

		private static XElement Version()
		{
			return new XElement("version", new XElement("text", "1.0"));
		}

		private class DataPoint
		{
			public int Id { get; set; }

			public string Urn { get; set; }

			public string Value { get; set; }
		}
	}
}
