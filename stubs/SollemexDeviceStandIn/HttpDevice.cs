// Stand-in for a device (not rebuilt): its discovery and HTTP side on this machine. StartSsdp answers SSDP searches
// (M-SEARCH to 127.0.0.1, UDP port 1900) with the location of its UPnP description and the base of its services
// (http://127.0.0.1:port/service); its HTTP
// (http://127.0.0.1:port/) answers GET /discovery/ssdp
// answers the UPnP device description (friendly name, model, UDN, the URL of the device description) and GET
// /discovery/device.xml the device description (MAC address, firmware and hardware version, health states), which
// a direct connection reads. POST /xmlrpc is the XML-RPC of its firmware management: "xmlRpc.Invoke"(serialNumber,
// serviceId, data), where sendFirmwareDescription takes the description of the files to come, sendFirmwareFileFragment
// writes each fragment into its file at its offset until the declared length is reached, and executeOperation with a
// ResetDevice request counts a reset; any other service is answered with a fault. With a password, XML-RPC requests
// must carry these Basic credentials. PUT /service/projectsafe/<file> stores a file of the project backup the program
// sends to the device (its info.xml and the project), which GET of the same address and GetStoredFile hand back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace SollemexDeviceStandIn
{
	public class HttpDevice : IDisposable
	{
		/// <summary>Fault code of a service the device does not offer.</summary>
		public const int FaultUnknownService = 1;

		/// <summary>Fault code of a request that does not fit the firmware transfer under way.</summary>
		public const int FaultInvalidRequest = 2;

		private const int SsdpPort = 1900;

		private readonly HttpListener listener = new HttpListener();
		private UdpClient ssdp;
		private readonly object stateLock = new object();
		private readonly string user;
		private readonly string password;
		private Dictionary<string, MemoryStream> files = new Dictionary<string, MemoryStream>();
		private Dictionary<string, long> declaredLengths = new Dictionary<string, long>();
		private readonly Dictionary<string, byte[]> storedFiles = new Dictionary<string, byte[]>();

		/// <param name="port">The port on 127.0.0.1 (0 picks a free one).</param>
		/// <param name="user">With a password, the Basic user name clients must send.</param>
		/// <param name="password">The password; null accepts every client.</param>
		public HttpDevice(int port = 0, string user = null, string password = null)
		{
			this.Port = port == 0 ? FreePort() : port;
			this.user = user;
			this.password = password;
			this.listener.Prefixes.Add($"http://127.0.0.1:{this.Port}/");
			// Only the XML-RPC asks for credentials; the descriptions are open to everyone.
			this.listener.AuthenticationSchemeSelectorDelegate = request =>
				password != null && request.Url.AbsolutePath == "/xmlrpc" ? AuthenticationSchemes.Basic : AuthenticationSchemes.Anonymous;
		}

		public int Port { get; }

		public Uri XmlRpcUri => new Uri($"http://127.0.0.1:{this.Port}/xmlrpc");

		/// <summary>The base of the device's services (its project backup lies under projectsafe/).</summary>
		public Uri ServiceUri => new Uri($"http://127.0.0.1:{this.Port}/service");

		/// <summary>The device id its UPnP description names (UDN uuid:DeviceId).</summary>
		public string DeviceId { get; set; } = "526940-0202-9042";

		/// <summary>The UPnP device type, which SSDP searches ask for.</summary>
		public string DeviceType { get; set; } = "urn:selsatia-de:device:Device:1";

		/// <summary>With a value, the SSDP answer names this as the device's GDS API.</summary>
		public string GdsApiUri { get; set; }

		public string FriendlyName { get; set; } = "Stand-in device";

		public string ModelName { get; set; } = "StandIn";

		public string MacAddress { get; set; } = "00:0A:B3:01:02:03";

		public string FirmwareVersion { get; set; } = "2.0.0";

		public string HardwareVersion { get; set; } = "1";

		/// <summary>Reported as the health state "Maintenance" (true: healthy).</summary>
		public bool Healthy { get; set; } = true;

		/// <summary>The firmware version of the last description the device accepted.</summary>
		public string AcceptedFirmwareVersion { get; private set; }

		/// <summary>How many ResetDevice operations the device carried out.</summary>
		public int ResetCount { get; private set; }

		/// <summary>The content received so far of a file of the firmware transfer, by its remote path.</summary>
		public byte[] GetFile(string remoteFilePath)
		{
			lock (this.stateLock)
			{
				return this.files.TryGetValue(remoteFilePath, out var file) ? file.ToArray() : null;
			}
		}

		/// <summary>The file of the project backup last stored under this name, or null.</summary>
		public byte[] GetStoredFile(string fileName)
		{
			lock (this.stateLock)
			{
				return this.storedFiles.TryGetValue(fileName, out var file) ? file : null;
			}
		}

		public void Start()
		{
			this.listener.Start();
			Task.Run(this.Serve);
		}

		/// <summary>Answers searches sent to 127.0.0.1:1900 (the address the settings point SSDP at); the port is shared with other
		/// listeners, and the socket bound to the loopback address itself is the one that gets those searches.</summary>
		public void StartSsdp()
		{
			this.ssdp = new UdpClient();
			this.ssdp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
			this.ssdp.Client.Bind(new IPEndPoint(IPAddress.Loopback, SsdpPort));

			Task.Run(this.AnswerSearches);
		}

		public void Dispose()
		{
			this.ssdp?.Close();
			this.listener.Close();
		}

		private async Task AnswerSearches()
		{
			while (true)
			{
				UdpReceiveResult received;
				try
				{
					received = await this.ssdp.ReceiveAsync().ConfigureAwait(false);
				}
				catch (Exception)
				{
					return;
				}

				var lines = Encoding.ASCII.GetString(received.Buffer).Split(new[] { "\r\n" }, StringSplitOptions.None);
				var searchTarget = lines.Select(line => line.Split(new[] { ':' }, 2))
					.Where(header => header.Length == 2 && header[0].Trim().Equals("ST", StringComparison.OrdinalIgnoreCase))
					.Select(header => header[1].Trim()).FirstOrDefault();
				if (!lines[0].StartsWith("M-SEARCH", StringComparison.OrdinalIgnoreCase) || !(searchTarget == "ssdp:all" || searchTarget == this.DeviceType || searchTarget == "uuid:" + this.DeviceId))
				{
					continue;
				}

				var answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nCACHE-CONTROL: max-age=1800\r\nEXT:\r\n" +
					$"ST: {(searchTarget == "ssdp:all" ? this.DeviceType : searchTarget)}\r\nUSN: uuid:{this.DeviceId}::{this.DeviceType}\r\n" +
					$"LOCATION: http://127.0.0.1:{this.Port}/discovery/ssdp\r\nCONFIGURATIONSERVICEURI.GDS.SELSATIA.DE: {this.ServiceUri}\r\n" +
					(this.GdsApiUri == null ? string.Empty : $"GDSAPIURI.GDS.SELSATIA.DE: {this.GdsApiUri}\r\n") + "\r\n");
				await this.ssdp.SendAsync(answer, answer.Length, received.RemoteEndPoint).ConfigureAwait(false);
			}
		}

		private static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			var port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		private async Task Serve()
		{
			while (this.listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await this.listener.GetContextAsync().ConfigureAwait(false);
				}
				catch (Exception)
				{
					return;
				}

				this.Answer(context);
			}
		}

		private void Answer(HttpListenerContext context)
		{
			using (var response = context.Response)
			{
				XElement answer;
				switch (context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath)
				{
					case "GET /discovery/ssdp":
						answer = this.UpnpDescription();
						break;
					case "GET /discovery/device.xml":
						answer = this.DeviceDescription();
						break;
					case "POST /xmlrpc" when this.password != null && !(context.User?.Identity is HttpListenerBasicIdentity identity && identity.Name == this.user && identity.Password == this.password):
						response.StatusCode = 401;
						return;
					case "POST /xmlrpc":
						answer = this.Invoke(XDocument.Parse(ReadBody(context.Request)).Root);
						break;
					case string put when put.StartsWith("PUT /service/projectsafe/"):
						using (var content = new MemoryStream())
						{
							context.Request.InputStream.CopyTo(content);
							lock (this.stateLock)
							{
								this.storedFiles[context.Request.Url.AbsolutePath.Substring("/service/projectsafe/".Length)] = content.ToArray();
							}
						}

						return;
					case string get when get.StartsWith("GET /service/projectsafe/") &&
						this.GetStoredFile(context.Request.Url.AbsolutePath.Substring("/service/projectsafe/".Length)) is byte[] stored:
						response.ContentLength64 = stored.Length;
						response.OutputStream.Write(stored, 0, stored.Length);
						return;
					default:
						response.StatusCode = 404;
						return;
				}

				var bytes = Encoding.UTF8.GetBytes(answer.ToString(SaveOptions.DisableFormatting));
				response.ContentType = "text/xml";
				response.ContentLength64 = bytes.Length;
				response.OutputStream.Write(bytes, 0, bytes.Length);
			}
		}

		private static string ReadBody(HttpListenerRequest request)
		{
			using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
			{
				return reader.ReadToEnd();
			}
		}

		private XElement UpnpDescription()
		{
			XNamespace upnp = "urn:schemas-upnp-org:device-1-0";
			return new XElement(upnp + "root", new XElement(upnp + "device",
				new XElement(upnp + "deviceType", this.DeviceType),
				new XElement(upnp + "friendlyName", this.FriendlyName),
				new XElement(upnp + "modelName", this.ModelName),
				new XElement(upnp + "modelURL", $"http://127.0.0.1:{this.Port}/discovery/device.xml"),
				new XElement(upnp + "UDN", "uuid:" + this.DeviceId)));
		}

		private XElement DeviceDescription()
		{
			return new XElement("Device",
				new XElement("Ethernet", new XAttribute("MacAddress", this.MacAddress)),
				new XElement("FirmwareVersion", new XAttribute("Value", this.FirmwareVersion)),
				new XElement("HwRev", new XAttribute("Value", this.HardwareVersion)),
				new XElement("HealthState", new XElement("State", new XAttribute("Name", "Maintenance"), new XAttribute("Value", this.Healthy ? "true" : "false"))));
		}

		private XElement Invoke(XElement methodCall)
		{
			var arguments = methodCall.Element("params")?.Elements("param").Select(p => p.Element("value")?.Value ?? string.Empty).ToArray() ?? new string[0];
			if ((string)methodCall.Element("methodName") != "xmlRpc.Invoke" || arguments.Length != 3)
			{
				return Fault(FaultUnknownService, "Unknown method " + (string)methodCall.Element("methodName"));
			}

			try
			{
				switch (arguments[1])
				{
					case "sendFirmwareDescription":
						return Result(this.TakeDescription(XElement.Parse(arguments[2])));
					case "sendFirmwareFileFragment":
						return Result(this.TakeFragment(XElement.Parse(arguments[2])));
					case "executeOperation":
						if ((string)XElement.Parse(arguments[2]).Attribute("Code") != "ResetDevice")
						{
							return Fault(FaultInvalidRequest, "Unknown operation");
						}

						lock (this.stateLock)
						{
							this.ResetCount++;
						}

						return Result(string.Empty);
					default:
						return Fault(FaultUnknownService, "Unknown service " + arguments[1]);
				}
			}
			catch (Exception exception) when (exception is InvalidDataException || exception is System.Xml.XmlException || exception is FormatException)
			{
				return Fault(FaultInvalidRequest, exception.Message);
			}
		}

		/// <summary>A new description starts a new transfer: the files it lists are expected with their lengths.</summary>
		private string TakeDescription(XElement description)
		{
			var declared = description.Element("Files")?.Elements("File").ToDictionary(
				file => (string)file.Attribute("RemoteFilePath") ?? throw new InvalidDataException("A file without remote path"),
				file => (long?)file.Attribute("Length") ?? throw new InvalidDataException("A file without length"));
			if (declared == null || declared.Count == 0)
			{
				throw new InvalidDataException("The description lists no files.");
			}

			lock (this.stateLock)
			{
				this.declaredLengths = declared;
				this.files = declared.Keys.ToDictionary(path => path, path => new MemoryStream());
				this.AcceptedFirmwareVersion = (string)description.Element("Version");
			}

			return new XElement("FirmwareDescriptionResponse", new XAttribute("Result", "ResetImplicitly")).ToString(SaveOptions.DisableFormatting);
		}

		/// <summary>Fragments come in order: each starts where the file received so far ends.</summary>
		private string TakeFragment(XElement fragment)
		{
			var path = (string)fragment.Attribute("RemoteFilePath");
			var offset = (long)fragment.Attribute("Offset");
			var data = Convert.FromBase64String(fragment.Value);
			if (data.Length != (long)fragment.Attribute("Length"))
			{
				throw new InvalidDataException("The fragment's length does not match its data.");
			}

			string result;
			lock (this.stateLock)
			{
				if (path == null || !this.files.TryGetValue(path, out var file) || offset != file.Length || file.Length + data.Length > this.declaredLengths[path])
				{
					result = "transfer_failed";
				}
				else
				{
					file.Write(data, 0, data.Length);
					result = file.Length == this.declaredLengths[path] ? "transfer_complete" : "transfer_in_progress";

					// With the last file complete the device runs the new firmware (it resets by itself).
					if (this.files.All(pair => pair.Value.Length == this.declaredLengths[pair.Key]))
					{
						this.FirmwareVersion = this.AcceptedFirmwareVersion;
					}
				}
			}

			return new XElement("FileFragmentResponse", new XAttribute("Result", result)).ToString(SaveOptions.DisableFormatting);
		}

		private static XElement Result(string value)
		{
			return new XElement("methodResponse", new XElement("params", new XElement("param", new XElement("value", new XElement("string", value)))));
		}

		private static XElement Fault(int code, string message)
		{
			return new XElement("methodResponse", new XElement("fault", new XElement("value", new XElement("struct",
				new XElement("member", new XElement("name", "faultCode"), new XElement("value", new XElement("int", code))),
				new XElement("member", new XElement("name", "faultString"), new XElement("value", new XElement("string", message)))))));
		}
	}
}
