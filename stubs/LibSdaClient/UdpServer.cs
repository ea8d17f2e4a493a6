// Stand-in for LibSdaClient (remote-access relay client): a UDP socket opened in the connector's network.
// The stand-in's connector is this machine, so it is a plain local UDP socket; a multicast address joins
// that group on all interfaces.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace LibSdaClient
{
	public class UdpServer : IDisposable
	{
		public delegate void OnData(IPAddress remoteIpAddress, ushort remotePort, byte[] data);

		private readonly SdaClient _client;
		private UdpClient _socket;
		private Thread _receiver;

		public UdpServer(SdaClient client)
		{
			_client = client;
		}

		public event OnData OnDataHandler;

		/// <summary>Kept for the relay, which answers KNX/IP tunnelling telegrams itself when set.</summary>
		public bool KnxIpLocalAckFlag { get; set; }

		public IPAddress LocalAddress { get; private set; }

		public ushort LocalPort { get; private set; }

		public bool OpenSync(ushort port, uint timeout)
		{
			return OpenSync(SdaClient.ConnectorAddress, port, timeout);
		}

		public bool OpenSync(IPAddress localAddress, ushort port, uint timeout)
		{
			try
			{
				var multicast = localAddress.GetAddressBytes()[0] >= 224 && localAddress.GetAddressBytes()[0] <= 239;
				_socket = new UdpClient(new IPEndPoint(multicast ? IPAddress.Any : localAddress, port));
				if (multicast)
				{
					_socket.JoinMulticastGroup(localAddress);
				}
				var local = (IPEndPoint)_socket.Client.LocalEndPoint;
				LocalAddress = multicast ? SdaClient.ConnectorAddress : local.Address;
				LocalPort = (ushort)local.Port;
				_receiver = new Thread(Receive) { IsBackground = true, Name = "UdpServer " + local };
				_receiver.Start(_socket);
				return true;
			}
			catch (SocketException)
			{
				return false;
			}
		}

		public bool SendToAsync(IPAddress remoteIpAddress, ushort remotePort, byte[] data)
		{
			return SendToSync(remoteIpAddress, remotePort, data, 0);
		}

		public bool SendToSync(IPAddress remoteIpAddress, ushort remotePort, byte[] data, uint timeout)
		{
			try
			{
				return _socket != null && _socket.Send(data, data.Length, new IPEndPoint(remoteIpAddress, remotePort)) == data.Length;
			}
			catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
			{
				return false;
			}
		}

		public bool CloseSync(uint timeout)
		{
			Dispose();
			return true;
		}

		private void Receive(object socket)
		{
			var udp = (UdpClient)socket;
			try
			{
				while (true)
				{
					var sender = new IPEndPoint(IPAddress.Any, 0);
					var data = udp.Receive(ref sender);
					OnDataHandler?.Invoke(sender.Address, (ushort)sender.Port, data);
				}
			}
			catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
			{
				// closed
			}
		}

		public void Dispose()
		{
			_socket?.Close();
			_socket = null;
		}
	}
}
