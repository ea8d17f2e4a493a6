/*
 * Publishes one remote KNX/IP device as a local endpoint. The endpoint is a UDP KnxIpConnection
 * bound to a loopback or LAN address, plus an optional TCP acceptor on the same port, and
 * discovery answers point clients at it. Publish must run once before LocalEndPoint is read. It
 * picks the port remembered for the device's MAC address and KNX port, or the next one after the
 * highest in use, and saves the port it finally binds. All connections share one
 * ActiveKnxConnections, whose count decides IsConnectionOpened.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using SdaClientProtocolProxies.KnxIp.KnxIpMessages;
using static LibSdaClient.SdaClient;
using log4net;

namespace SdaClientProtocolProxies.KnxIp
{
	public class KnxIpProxy : IDisposable
	{
		private static ILog Log = LogManager.GetLogger("KnxIpProxy");

		private readonly ActiveConnection _currentCon;
		private readonly KnxIpDevice _device;
		private readonly string _exposePrefix;
		private readonly IConnectionNotifications _connectionNotifications;
		private readonly bool _exposeOnlyOnLocalhost;
		private readonly Action _onConnectionClosed;
		private readonly bool _performOptimisticCommunication;
		/// <summary>
		/// Lower edge of the port window: Publish gives up once a bind attempt would reach this
		/// value plus 1000.
		/// </summary>
		private static ushort _publishStartLocalPort = 35000;
		private KnxIpDiscoveryServer.KnxIpDiscoveryServerRef _discoveryServer;
		private KnxIpConnection _localKnxIpConnection;
		private KnxIpTcpServer _localTcpAcceptor;
		private readonly ActiveKnxConnections _activeConnections = new ActiveKnxConnections();
		private List<KnxIpConnection> _activeKnxIpTcpConnections = new List<KnxIpConnection>();

		public KnxIpProxy(ActiveConnection currentCon, KnxIpDevice device, string exposePrefix, IConnectionNotifications connectionNotifications, bool exposeOnlyOnLocalhost, Action onConnectionClosed, bool enableOptimisticCommunication)
		{
			_currentCon = currentCon;
			_device = device;
			_exposePrefix = exposePrefix;
			_connectionNotifications = connectionNotifications;
			_exposeOnlyOnLocalhost = exposeOnlyOnLocalhost;
			_onConnectionClosed = onConnectionClosed;
			// use optimistic KNX
			if (enableOptimisticCommunication && _currentCon.Client.ServiceCapabilities.Contains(ServiceCapability.AvoidRedundantTelegrams))
			{
				_device.UsesOptimizedKnx = true;
				_performOptimisticCommunication = true;
			}
		}

		public KnxIpDevice Device { get { return _device; } }

		/// <summary>
		/// Reads the UDP connection, so this is only valid between Publish and Dispose.
		/// </summary>
		public IPEndPoint LocalEndPoint { get { return _localKnxIpConnection.LocalEndPoint; } }

		public void Publish()
		{
			if (_localKnxIpConnection != null)
			{
				throw new InvalidOperationException(string.Format("trying to publish already published proxy for device {0}",
					_device));
			}

			var id = new KnxServerId(_device.MacAddress, _device.KnxIpPort);
			// The map is per service id, so the same device gets the same local port again on a
			// later publish; a stored value of 0 is treated as no entry.
			MacAddressIpPortMapper mac = MacAddressIpPortMapper.GetMap(new ServiceId(_currentCon.Client.ServiceId, true));
			var ownPort = mac.TryGetValue(id);
			if (ownPort == 0)
			{
				//new telegram
				ownPort = mac.MaxUsedPort + 1;
			}

			ushort localPort = (ushort)ownPort;
			// Each failed bind moves one port up. Example: a start port of 35010 tries 35010,
			// 35011 and so on up to 35999. A start port of 36000 or more makes no attempt at all
			// and ends in the exception below.
			while ((_localKnxIpConnection == null) && (localPort < _publishStartLocalPort + 1000)) // try to bind multiple times
			{
				try
				{
					_localKnxIpConnection = new KnxIpConnection(_activeConnections, _performOptimisticCommunication,
						new IPEndPoint(GetIpAddressToBind(), localPort),
						Protocol.Udp, _connectionNotifications, _device, CreateFriendlyName, _currentCon.Client);
				}
				catch (SocketException)
				{
					localPort++;
				}
			}
			if (_localKnxIpConnection == null)
			{
				throw new SdaException("Could not create local UDP socket!");
			}
			Log.InfoFormat("started KnxIpProxy for {0}, prefix {1}, optimistic={2} on {3}", _device, _exposePrefix, _performOptimisticCommunication, _localKnxIpConnection.LocalEndPoint);
			// The port actually bound is stored, so a bind that had to move up is remembered for
			// the next publish.
			mac.AddOrUpdate(id, localPort);
			// Discovery is joined only after the UDP socket exists, since the answers carry its
			// endpoint.
			_discoveryServer = KnxIpDiscoveryServer.GetRunningServerInstance();
			_discoveryServer.OnSearchRequest += DiscoveryServerOnOnSearchRequest;
			_localKnxIpConnection.Start();

			// TCP clients are served on the same address and port number as the UDP endpoint. Each
			// one gets its own KnxIpConnection, which is started and tracked until
			// KnxIpConnectionClosed removes it.
			if (_device.SupportsTcp)
			{
				// if the device supports Tcp, start TcpServer to accept Tcp connections
				_localTcpAcceptor = new KnxIpTcpServer(new IPEndPoint(GetIpAddressToBind(), localPort), tcpClient =>
				{
					var knxIpTcpConnection = new KnxIpConnection(_activeConnections, _performOptimisticCommunication, tcpClient, _connectionNotifications, _device, CreateFriendlyName, _currentCon.Client);
					knxIpTcpConnection.OnConnectionClosed += KnxIpConnectionClosed;
					knxIpTcpConnection.Start();
					_activeKnxIpTcpConnections.Add(knxIpTcpConnection);
				});
			}
		}

		private IPAddress GetIpAddressToBind()
		{
			if (_exposeOnlyOnLocalhost)
			{
				return IPAddress.Loopback;
			}
			return LocalIpAddressHelper.GetLanIpAddress();
		}

		private string CreateFriendlyName(string name)
		{
			// Example: a 6-character prefix and a 28-character name give 34 characters, which are
			// cut to the first 30.
			name = _exposePrefix + name;
			if (name.Length > 30)
			{
				name = name.Substring(0, 30);
			}
			return name;
		}

		private void DiscoveryServerOnOnSearchRequest(IPEndPoint sender, SearchRequest searchRequest, Action<SearchResponse, IPEndPoint> sendResponse)
		{
			// With localhost-only exposure, requests from non-local senders get no answer.
			if (_exposeOnlyOnLocalhost && !LocalIpAddressHelper.IsLocalIp(sender.Address))
			{
				//only answer "localhost" requests
				return;
			}
			SearchResponse original = null;
			// Extended requests are answered only from the extended response and plain requests
			// only from the plain one; if the matching kind was never stored, there is no answer.
			if (searchRequest is SearchRequestExtended)
			{
				original = _device.OriginalResponseExtended;
				if (original != null)
				{
					// Cloned because the copy's address, port and name are rewritten below, while
					// the device's stored response stays as received.
					original = (SearchResponse)original.Clone();
				}
			}
			else
			{
				original = _device.OriginalResponse;
				if (original != null)
				{
					original = (SearchResponse)original.Clone();
				}
			}
			if (original == null)
			{
				//we have no response, simply do not answer
				return;
			}
			// Read once into a local, so the check and the uses below see the same value even if
			// Dispose clears the field.
			var knxIpConnection = _localKnxIpConnection;
			if (knxIpConnection == null)
			{
				//no own knxipconnection
				return;
			}
			// Points the response's HPAI at this proxy, so a client that picks it connects to the
			// local endpoint rather than to the device.
			original.Hpai.IpAddress = knxIpConnection.LocalEndPoint.Address;
			original.Hpai.Port = (ushort)knxIpConnection.LocalEndPoint.Port;
			original.DeviceInfo.DeviceFriendlyName = CreateFriendlyName(original.DeviceInfo.DeviceFriendlyName);

			Log.DebugFormat("sending{2} discovery response to {0} : {1}", sender, original, original is SearchResponseExtended? " extended" : string.Empty);
			sendResponse(original, sender);
		}

		private void KnxIpConnectionClosed(KnxIpConnection knxIpConnection)
		{
			Log.DebugFormat("closing KNX/IP connection {0}", knxIpConnection);
			// Runs for each TCP connection that closes: the connection is dropped from the list
			// and disposed, then the owner's callback runs.
			_activeKnxIpTcpConnections.Remove(knxIpConnection);
			knxIpConnection.Dispose();
			_onConnectionClosed?.Invoke();
		}

		public bool IsConnectionOpened { get { return (_activeConnections.Count > 0); } }

		public void Dispose()
		{
			// Released first, so no discovery answers go out while the endpoint shuts down.
			if (_discoveryServer != null)
			{
				_discoveryServer.Dispose();
				_discoveryServer = null;
			}
			if (_localTcpAcceptor != null)
			{
				_localTcpAcceptor.Dispose();
				_localTcpAcceptor = null;
			}
			if (_localKnxIpConnection != null)
			{
				_localKnxIpConnection.Dispose();
				_localKnxIpConnection = null;
			}
			if (_activeKnxIpTcpConnections != null)
			{
				// Iterates over a copy, so removals by KnxIpConnectionClosed during disposal do
				// not disturb the loop; a connection that fails to close is logged and the rest
				// are still disposed.
				foreach (var knxIpConnection in _activeKnxIpTcpConnections.ToArray())
				{
					try
					{
						knxIpConnection.Dispose();
					}
					catch (Exception ex)
					{
						Log.FatalFormat("failed to close TcpClient {0}: {1}", knxIpConnection, ex);
					}
				}
				_activeKnxIpTcpConnections.Clear();
			}
		}
	}
}
