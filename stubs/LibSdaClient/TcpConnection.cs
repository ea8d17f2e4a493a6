// Stand-in for LibSdaClient (remote-access relay client): a TCP connection opened from the connector's
// network. The stand-in's connector is this machine, so it is a plain local TCP connection; received data
// is handed on, and an empty array tells that the peer closed.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace LibSdaClient
{
	public class TcpConnection : IDisposable
	{
		public delegate void OnData(byte[] data);

		private readonly SdaClient _client;
		private TcpClient _socket;
		private NetworkStream _stream;

		public TcpConnection(SdaClient client)
		{
			_client = client;
		}

		public event OnData OnDataHandler;

		public bool IsSendConfirmed { get; set; } = true;

		public bool SupportsUnconfirmedSend => true;

		public int MaxChunkPacketSize { get; set; }

		public int SendWindowSize { get; set; }

		public IPAddress LocalAddress { get; private set; }

		public ushort LocalPort { get; private set; }

		public IPAddress RemoteAddress { get; private set; }

		public ushort RemotePort { get; private set; }

		public bool OpenSync(IPAddress remoteAddress, ushort remotePort, uint timeout)
		{
			var socket = new TcpClient(remoteAddress.AddressFamily);
			try
			{
				if (!socket.ConnectAsync(remoteAddress, remotePort).Wait((int)timeout))
				{
					socket.Close();
					return false;
				}
			}
			catch (AggregateException)
			{
				socket.Close();
				return false;
			}
			_socket = socket;
			_stream = socket.GetStream();
			var local = (IPEndPoint)socket.Client.LocalEndPoint;
			LocalAddress = local.Address;
			LocalPort = (ushort)local.Port;
			RemoteAddress = remoteAddress;
			RemotePort = remotePort;
			new Thread(Receive) { IsBackground = true, Name = "TcpConnection " + local }.Start(_stream);
			return true;
		}

		public bool SendSync(byte[] data, uint timeout)
		{
			try
			{
				_stream.Write(data, 0, data.Length);
				return true;
			}
			catch (Exception e) when (e is System.IO.IOException || e is ObjectDisposedException || e is NullReferenceException)
			{
				return false;
			}
		}

		public bool SendAsync(byte[] data)
		{
			return SendSync(data, 0);
		}

		private void Receive(object stream)
		{
			var buffer = new byte[8192];
			int count;
			try
			{
				while ((count = ((NetworkStream)stream).Read(buffer, 0, buffer.Length)) > 0)
				{
					var data = new byte[count];
					Array.Copy(buffer, data, count);
					OnDataHandler?.Invoke(data);
				}
			}
			catch (Exception e) when (e is System.IO.IOException || e is ObjectDisposedException)
			{
				// closed
			}
			OnDataHandler?.Invoke(new byte[0]);
		}

		public void Dispose()
		{
			_stream?.Dispose();
			_socket?.Close();
			_stream = null;
			_socket = null;
		}
	}
}
