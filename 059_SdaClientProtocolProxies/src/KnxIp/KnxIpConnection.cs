using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LibSdaClient;
using log4net;
using SdaClientProtocolProxies.KnxIp.KnxIpMessages;

namespace SdaClientProtocolProxies.KnxIp
{
	/// <summary>
	/// Local KNXnet/IP endpoint of a published device: reads the telegrams of local clients on a UDP
	/// socket or on one accepted TCP client, opens one connector socket per client connection and relays
	/// the telegrams both ways. Endpoints carried in the telegrams are rewritten on the way: towards the
	/// device they name the connector socket, towards the client this local endpoint.
	/// </summary>
	internal class KnxIpConnection : IDisposable
	{
		private static readonly ILog Log = LogManager.GetLogger("KnxIpConnection");
		private readonly ActiveKnxConnections _activeConnections;
		private readonly bool _optimistic;
		private readonly UdpTcpServer _localSocket;
		private readonly IConnectionNotifications _connectionNotifications;
		private readonly KnxIpDevice _device;
		private readonly Func<string, string> _createFriendlyName;
		private readonly SdaClient _sdaClient;
		private readonly Dictionary<ActiveKnxConnection, SdaUdpTcpConnection> _remoteSockets = new Dictionary<ActiveKnxConnection, SdaUdpTcpConnection>();
		private Thread _receiveThread;
		private volatile bool _disposed;

		public KnxIpConnection(ActiveKnxConnections activeConnections, bool optimistic, IPEndPoint localEndPoint, Protocol protocol,
			IConnectionNotifications connectionNotifications, KnxIpDevice device, Func<string, string> createFriendlyName, SdaClient sdaClient)
			: this(activeConnections, optimistic, new UdpTcpServer(localEndPoint, protocol), connectionNotifications, device, createFriendlyName, sdaClient)
		{
		}

		public KnxIpConnection(ActiveKnxConnections activeConnections, bool optimistic, TcpClient tcpClient,
			IConnectionNotifications connectionNotifications, KnxIpDevice device, Func<string, string> createFriendlyName, SdaClient sdaClient)
			: this(activeConnections, optimistic, new UdpTcpServer(tcpClient), connectionNotifications, device, createFriendlyName, sdaClient)
		{
		}

		private KnxIpConnection(ActiveKnxConnections activeConnections, bool optimistic, UdpTcpServer localSocket,
			IConnectionNotifications connectionNotifications, KnxIpDevice device, Func<string, string> createFriendlyName, SdaClient sdaClient)
		{
			_activeConnections = activeConnections;
			_optimistic = optimistic;
			_localSocket = localSocket;
			_connectionNotifications = connectionNotifications;
			_device = device;
			_createFriendlyName = createFriendlyName;
			_sdaClient = sdaClient;
			_localSocket.OnTcpClientClosed += (local, client) =>
			{
				if (!_disposed)
				{
					OnConnectionClosed?.Invoke(this);
				}
			};
		}

		/// <summary>Raised when the local TCP client closed its connection.</summary>
		public event Action<KnxIpConnection> OnConnectionClosed;

		public IPEndPoint LocalEndPoint => _localSocket.LocalEndPoint;

		private bool IsTcp => !_localSocket.IsUdpConnection;

		public override string ToString()
		{
			return $"KnxIpConnection {_localSocket} for {_device}";
		}

		public void Start()
		{
			_receiveThread = new Thread(ReceiveThread) { IsBackground = true, Name = ToString() };
			_receiveThread.Start();
		}

		private void ReceiveThread()
		{
			var rest = new byte[0];
			var sender = new IPEndPoint(IPAddress.Any, 0);
			while (!_disposed)
			{
				try
				{
					var data = _localSocket.Receive(ref sender, out _);
					foreach (var telegram in IsTcp ? SplitFrames(ref rest, data) : new List<byte[]> { data })
					{
						if (telegram.Length > 0)
						{
							OnLocalTelegram(telegram, sender);
						}
					}
				}
				catch (Exception ex)
				{
					if (!_disposed)
					{
						Log.ErrorFormat("{0}: failed to handle local telegram: {1}", this, ex.Message);
					}
				}
			}
		}

		#region local client to device

		private void OnLocalTelegram(byte[] telegram, IPEndPoint sender)
		{
			if (!Header.TryGetServiceTypeId(telegram, out var serviceTypeId))
			{
				Log.WarnFormat("unexpected telegram from {0}: {1}", sender, telegram.ByteArrayToString(32));
				return;
			}
			switch (serviceTypeId)
			{
				case ServiceTypeId.ConnectRequest:
					OnConnectRequest(telegram, sender);
					break;
				case ServiceTypeId.DescriptionRequest:
					// channelless: the answer goes to the HPAI at 6, the request's only content
					var description = OpenRemote(ActiveKnxConnection.InitPhase, sender, ReadHpai(telegram, Header.Length), null);
					description.Channel = IsTcp ? ActiveKnxConnection.ChannellessTcp : ActiveKnxConnection.ChannellessUdp;
					SendToDevice(description, telegram, Header.Length);
					break;
				case ServiceTypeId.ConnectionStateRequest:
				case ServiceTypeId.DisconnectRequest:
					// channel at 6, control endpoint at 8
					SendToDevice(FindByChannel(telegram[Header.Length]), telegram, Header.Length + 2);
					break;
				case ServiceTypeId.DisconnectResponse:
					var disconnected = FindByChannel(telegram[Header.Length]);
					SendToDevice(disconnected, telegram, -1);
					Close(disconnected);
					break;
				case ServiceTypeId.TunnellingRequest:
				case ServiceTypeId.TunnellingAck:
				case ServiceTypeId.DeviceConfigurationRequest:
				case ServiceTypeId.DeviceConfigurationAck:
					// connection header at 6: length, channel, sequence counter, status
					SendToDevice(FindByChannel(telegram[Header.Length + 1]), telegram, -1);
					break;
				default:
					Log.DebugFormat("ignoring {0} from {1}", serviceTypeId, sender);
					break;
			}
		}

		private void OnConnectRequest(byte[] telegram, IPEndPoint sender)
		{
			var request = new ConnectRequest(ConnectionType.TunnelConnection, false);
			request.FromByteArray(telegram);
			var controlEndPoint = ToEndPoint(request.ControlEndPoint, sender);
			// a repeated request of a client still waiting for its response reuses that connection
			var connection = _activeConnections.FindFirstOrDefault(c => c.AddedBy == this &&
				c.Channel == ActiveKnxConnection.InitPhase && controlEndPoint.Equals(c.ClientControlEndPoint)) ??
				OpenRemote(ActiveKnxConnection.InitPhase, sender, request.ControlEndPoint, request.DataEndPoint);
			Log.DebugFormat("{0} for {1}", request, connection);
			SetConnectorEndPoint(request.ControlEndPoint, connection);
			SetConnectorEndPoint(request.DataEndPoint, connection);
			SendToDevice(connection, (byte[])request, -1);
		}

		private ActiveKnxConnection OpenRemote(int channel, IPEndPoint sender, HpaIv4 control, HpaIv4 data)
		{
			var connection = new ActiveKnxConnection
			{
				Protocol = IsTcp ? Protocol.Tcp : Protocol.Udp,
				ClientControlEndPoint = ToEndPoint(control, sender),
				ClientDataEndPoint = data == null ? null : ToEndPoint(data, sender),
				UseNat = IPAddress.Any.Equals(control.IpAddress) || control.Port == 0,
				Channel = channel,
				RemoteDeviceEndPoint = new IPEndPoint(_device.IpAddress, (int)_device.KnxIpPort),
				LocalEndPoint = LocalEndPoint,
				AddedBy = this
			};
			var remote = new SdaUdpTcpConnection(_sdaClient, connection.Protocol, connection.RemoteDeviceEndPoint, _optimistic);
			connection.RemoteConnectorEndPoint = new IPEndPoint(remote.LocalAddress, remote.LocalPort);
			var rest = new byte[0];
			remote.OnDataHandler += (address, port, received, connectorPort) =>
			{
				if (received.Length == 0)
				{
					Close(connection);
					return;
				}
				foreach (var telegram in connection.IsTcp ? SplitFrames(ref rest, received) : new List<byte[]> { received })
				{
					OnDeviceTelegram(connection, telegram);
				}
			};
			lock (_remoteSockets)
			{
				_remoteSockets[connection] = remote;
			}
			_activeConnections.Add(connection);
			return connection;
		}

		/// <summary>
		/// Sends a telegram to the device on the connection's connector socket; a non-negative hpaiIndex
		/// names the client endpoint in the telegram, which is replaced by the connector endpoint first.
		/// </summary>
		private void SendToDevice(ActiveKnxConnection connection, byte[] telegram, int hpaiIndex)
		{
			SdaUdpTcpConnection remote = null;
			if (connection != null)
			{
				lock (_remoteSockets)
				{
					_remoteSockets.TryGetValue(connection, out remote);
				}
			}
			if (remote == null)
			{
				Log.WarnFormat("no open connection for {0}", Header.TryGetServiceTypeIdAsString(telegram));
				return;
			}
			if (hpaiIndex >= 0)
			{
				var hpai = new HpaIv4();
				hpai.FromByteArray(telegram, hpaiIndex);
				SetConnectorEndPoint(hpai, connection);
				hpai.ToByteArray(telegram, hpaiIndex);
			}
			connection.LastUse = DateTime.UtcNow;
			remote.SendToAsync(connection.RemoteDeviceEndPoint.Address, (ushort)connection.RemoteDeviceEndPoint.Port, telegram);
		}

		#endregion

		#region device to local client

		private void OnDeviceTelegram(ActiveKnxConnection connection, byte[] telegram)
		{
			if (!Header.TryGetServiceTypeId(telegram, out var serviceTypeId))
			{
				Log.WarnFormat("unexpected telegram from device {0}: {1}", connection.RemoteDeviceEndPoint, telegram.ByteArrayToString(32));
				return;
			}
			connection.LastUse = DateTime.UtcNow;
			switch (serviceTypeId)
			{
				case ServiceTypeId.ConnectResponse:
					var response = new ConnectResponse(ConnectionType.TunnelConnection);
					response.FromByteArray(telegram);
					if (response.DataEndPoint != null)
					{
						SetLocalEndPoint(response.DataEndPoint);
					}
					// the channel is recorded before the client learns it: it may send on it at once
					if (response.StatusCode == ErrorCodes.NoError)
					{
						connection.Channel = response.Channel;
					}
					connection.SendToLocalClient((byte[])response, _localSocket, true);
					if (response.StatusCode != ErrorCodes.NoError)
					{
						Close(connection);
						return;
					}
					_connectionNotifications?.AddOpenedConnection(connection.Id, "KNX",
						$"{connection.ClientControlEndPoint} to {_device.Name} ({connection.RemoteDeviceEndPoint})");
					break;
				case ServiceTypeId.DescriptionResponse:
					// the device is shown under the name the proxy gives it
					var deviceInfo = new DeviceInfo();
					deviceInfo.FromByteArray(telegram, Header.Length);
					deviceInfo.DeviceFriendlyName = _createFriendlyName(deviceInfo.DeviceFriendlyName);
					deviceInfo.ToByteArray(telegram, Header.Length);
					connection.SendToLocalClient(telegram, _localSocket, true);
					Close(connection);
					break;
				case ServiceTypeId.DisconnectResponse:
					connection.SendToLocalClient(telegram, _localSocket, true);
					Close(connection);
					break;
				case ServiceTypeId.ConnectionStateResponse:
				case ServiceTypeId.DisconnectRequest:
					if (serviceTypeId == ServiceTypeId.DisconnectRequest)
					{
						var hpai = new HpaIv4();
						SetLocalEndPoint(hpai);
						hpai.ToByteArray(telegram, Header.Length + 2);
					}
					connection.SendToLocalClient(telegram, _localSocket, true);
					break;
				default:
					connection.SendToLocalClient(telegram, _localSocket, false);
					break;
			}
		}

		#endregion

		private ActiveKnxConnection FindByChannel(byte channel)
		{
			return _activeConnections.FindFirstOrDefault(c => c.AddedBy == this && c.Channel == channel);
		}

		private void Close(ActiveKnxConnection connection)
		{
			if (connection == null)
			{
				return;
			}
			SdaUdpTcpConnection remote;
			lock (_remoteSockets)
			{
				if (!_remoteSockets.TryGetValue(connection, out remote))
				{
					return;
				}
				_remoteSockets.Remove(connection);
			}
			_activeConnections.Remove(connection);
			remote.Dispose();
			if (connection.Channel >= 0)
			{
				_connectionNotifications?.RemoveOpenedProxy(connection.Id);
			}
		}

		/// <summary>Client endpoint of an HPAI; the unspecified endpoint (NAT) means the sender.</summary>
		private static IPEndPoint ToEndPoint(HpaIv4 hpai, IPEndPoint sender)
		{
			if (IPAddress.Any.Equals(hpai.IpAddress) || hpai.Port == 0)
			{
				return new IPEndPoint(sender.Address, sender.Port);
			}
			return new IPEndPoint(hpai.IpAddress, hpai.Port);
		}

		private static HpaIv4 ReadHpai(byte[] telegram, int index)
		{
			var hpai = new HpaIv4();
			hpai.FromByteArray(telegram, index);
			return hpai;
		}

		/// <summary>Over TCP an HPAI is unspecified: the connection itself is the endpoint.</summary>
		private static void SetEndPoint(HpaIv4 hpai, bool tcp, IPAddress address, int port)
		{
			hpai.HostProtocol = tcp ? HostProtocol.Ipv4Tcp : HostProtocol.Ipv4Udp;
			hpai.IpAddress = tcp ? IPAddress.Any : address;
			hpai.Port = (ushort)(tcp ? 0 : port);
		}

		private static void SetConnectorEndPoint(HpaIv4 hpai, ActiveKnxConnection connection)
		{
			SetEndPoint(hpai, connection.IsTcp, connection.RemoteConnectorEndPoint.Address, connection.RemoteConnectorEndPoint.Port);
		}

		private void SetLocalEndPoint(HpaIv4 hpai)
		{
			SetEndPoint(hpai, IsTcp, LocalEndPoint.Address, LocalEndPoint.Port);
		}

		/// <summary>
		/// Cuts a TCP byte stream into KNXnet/IP frames by the total length in their headers; an
		/// incomplete frame stays in rest until the next data.
		/// </summary>
		private static List<byte[]> SplitFrames(ref byte[] rest, byte[] data)
		{
			var buffer = rest.Concat(data).ToArray();
			var frames = new List<byte[]>();
			int index = 0;
			while (buffer.Length - index >= Header.Length)
			{
				int length = Header.MakeUShort(buffer, index + 4);
				if (length < Header.Length)
				{
					index = buffer.Length;
					break;
				}
				if (buffer.Length - index < length)
				{
					break;
				}
				frames.Add(buffer.Skip(index).Take(length).ToArray());
				index += length;
			}
			rest = buffer.Skip(index).ToArray();
			return frames;
		}

		public void Dispose()
		{
			_disposed = true;
			foreach (var connection in _activeConnections.FindByAddedBy(this))
			{
				Close(connection);
			}
			_localSocket.Close();
			if (_receiveThread != null && _receiveThread != Thread.CurrentThread && !_receiveThread.Join(2000))
			{
				Log.FatalFormat("failed to stop {0}", this);
			}
		}
	}
}
