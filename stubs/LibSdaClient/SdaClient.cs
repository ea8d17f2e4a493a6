// Stand-in for LibSdaClient (remote-access relay client). The relay service, which reaches devices in a
// remote network, is not rebuilt: this client "connects" to the services listed in its configuration XML
// (<Service Id="..." DisplayName="..." Online="true" Version="..."/>), keeps access keys in memory, and its
// connector is this machine: UdpServer and TcpConnection open plain local sockets.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace LibSdaClient
{
	public class SdaClient : IDisposable
	{
		public enum ConnectResult
		{
			Success,
			AlreadyConnected,
			Timeout,
			ServiceNotConnected,
			ServiceNoMoreClients,
			ServiceLicenseExpired,
			LicenseRestrictionTime,
			LicenseRestrictionCount,
			WebserverTimeout,
			WebserverProtocolError,
			WebserverConnectionError,
			AuthenticationFailed,
			UnknownServiceId,
			MisformattedServiceId,
			SessionTicketError,
			HubTimeOut,
			HubProtocolError,
			HubConnectionError,
			InternalError,
			AccessGroupDisabled,
			NotAuthorizedForService,
			AuthenticationRequired,
			QcNotAllowed,
			ParameterError,
			SdaServerIoError
		}

		public enum ServiceCapability
		{
			AvoidRedundantTelegrams
		}

		public enum DisconnectReason
		{
			ConnectionLost
		}

		public delegate void OnDisconnect(DisconnectReason reason);

		/// <summary>The address of the stand-in's connector: this machine.</summary>
		internal static readonly IPAddress ConnectorAddress = IPAddress.Loopback;

		private static readonly Dictionary<string, List<AKey>> AKeys = new Dictionary<string, List<AKey>>();
		private readonly List<ServiceInfo> _services;

		public SdaClient(string configXml)
		{
			_services = XDocument.Parse(configXml).Descendants("Service").Select(s => new ServiceInfo
			{
				ServiceId = PrettyPrintServiceId((string)s.Attribute("Id")),
				DisplayName = (string)s.Attribute("DisplayName"),
				ServiceVersion = (string)s.Attribute("Version"),
				IsOnline = (bool?)s.Attribute("Online") ?? true,
				LocalIpAddress = ConnectorAddress.ToString()
			}).ToList();
			Resolver = new DnsResolver();
			ServiceCapabilities = new HashSet<ServiceCapability>();
		}

		public event OnDisconnect OnDisconnectHandler;

		public string HubVersion => "stand-in";

		public HashSet<ServiceCapability> ServiceCapabilities { get; }

		public string ServiceId { get; private set; }

		public ValueType ServiceLastConnectedTime { get; private set; }

		public string ServiceVersion => FindService(ServiceId)?.ServiceVersion;

		public DnsResolver Resolver { get; }

		public ConnectResult Connect(string serviceId, string userName, string password, uint timeout)
		{
			return Connect(serviceId, timeout);
		}

		public ConnectResult Connect(string serviceId, uint timeout)
		{
			if (ServiceId != null)
			{
				return ConnectResult.AlreadyConnected;
			}
			if (!CheckServiceId(serviceId))
			{
				return ConnectResult.MisformattedServiceId;
			}
			var service = FindService(serviceId);
			if (service == null)
			{
				return ConnectResult.UnknownServiceId;
			}
			if (!service.IsOnline)
			{
				return ConnectResult.ServiceNotConnected;
			}
			ServiceId = service.ServiceId;
			ServiceLastConnectedTime = DateTime.UtcNow;
			return ConnectResult.Success;
		}

		public ConnectResult Connect(string shortServiceId, string aKey, uint timeout)
		{
			return ValidateAKey(shortServiceId, aKey, timeout, out _) == ConnectResult.Success
				? Connect(shortServiceId, timeout)
				: ConnectResult.AuthenticationFailed;
		}

		public ConnectResult CreateAKey(string shortServiceId, string userName, string password, string aKeyName, uint timeout, out AKey aKey)
		{
			aKey = new AKey(Guid.NewGuid().ToString("N"), aKeyName);
			KeysOf(shortServiceId).Add(aKey);
			return ConnectResult.Success;
		}

		public ConnectResult DeleteAKey(string shortServiceId, string userName, string password, string aKey, uint timeout)
		{
			return KeysOf(shortServiceId).RemoveAll(k => k.Key == aKey) > 0 ? ConnectResult.Success : ConnectResult.ParameterError;
		}

		public ConnectResult GetAKeys(string shortServiceId, string userName, string password, uint timeout, out List<AKey> aKeys)
		{
			aKeys = KeysOf(shortServiceId).ToList();
			return ConnectResult.Success;
		}

		public ConnectResult ValidateAKey(string shortServiceId, string aKeyOrCode, uint timeout, out AKey aKey)
		{
			aKey = KeysOf(shortServiceId).FirstOrDefault(k => k.Key == aKeyOrCode);
			return aKey != null ? ConnectResult.Success : ConnectResult.AuthenticationFailed;
		}

		public ConnectResult GetConnectionInfo(string shortServiceId, string userName, string password, uint timeout, out string sessionTicket, out string hubUrl)
		{
			sessionTicket = null;
			hubUrl = null;
			return ConnectResult.HubConnectionError;
		}

		public ConnectResult GetServiceInfo(string shortServiceId, string aKey, uint timeout, out ServiceInfo serviceInfo)
		{
			serviceInfo = FindService(shortServiceId);
			return serviceInfo != null ? ConnectResult.Success : ConnectResult.UnknownServiceId;
		}

		public ConnectResult GetUserServiceList(string userName, string password, uint timeout, out List<ServiceInfo> serviceInfos)
		{
			serviceInfos = _services.ToList();
			return ConnectResult.Success;
		}

		public void Dispose()
		{
			ServiceId = null;
			Resolver.Dispose();
		}

		/// <summary>A service id: 1 to 64 letters, digits and dashes.</summary>
		public static bool CheckServiceId(string id)
		{
			return !string.IsNullOrEmpty(id) && id.Length <= 64 && id.All(c => char.IsLetterOrDigit(c) || c == '-');
		}

		public static string PrettyPrintServiceId(string id)
		{
			return id?.Trim().ToUpperInvariant();
		}

		public static string ShortServiceId(string id)
		{
			return id == null || id.Length <= 11 ? id : id.Substring(0, 11);
		}

		public static string DisguiseServiceId(string id)
		{
			return id == null || id.Length <= 4 ? id : id.Substring(0, 4) + new string('*', id.Length - 4);
		}

		public static void SetExtendedLogging(bool enable)
		{
		}

		public static void EnforceClosingLogFiles()
		{
		}

		private ServiceInfo FindService(string serviceId)
		{
			var id = PrettyPrintServiceId(serviceId);
			return _services.FirstOrDefault(s => s.ServiceId == id || ShortServiceId(s.ServiceId) == id);
		}

		private static List<AKey> KeysOf(string serviceId)
		{
			lock (AKeys)
			{
				var id = ShortServiceId(PrettyPrintServiceId(serviceId)) ?? string.Empty;
				if (!AKeys.TryGetValue(id, out var keys))
				{
					AKeys[id] = keys = new List<AKey>();
				}
				return keys;
			}
		}
	}
}
