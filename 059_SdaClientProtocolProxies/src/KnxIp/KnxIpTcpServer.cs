/*
 * Listening starts in the constructor, so the endpoint is bound as soon as the object exists, and
 * a bind failure surfaces there. Dispose stops the listener, which ends the blocked accept with a
 * SocketException that the thread treats as a normal exit, then waits up to two seconds for the
 * thread.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using log4net;

namespace SdaClientProtocolProxies.KnxIp
{
	/// <summary>
	/// Simple TCP acceptor - listens on the given local binding.
	/// <para/>
	/// Every accepted client is handed to the connect callback.
	/// </summary>
	internal class KnxIpTcpServer : IDisposable
	{
		private static ILog Log = LogManager.GetLogger("KnxIpTcpServer");
		private readonly IPEndPoint _localBinding;
		private readonly Action<TcpClient> _onClientConnected;
		private readonly TcpListener _tcpListener;
		private readonly Thread _acceptThread;

		internal KnxIpTcpServer(IPEndPoint localBinding, Action<TcpClient> onClientConnected)
		{
			_localBinding = localBinding;
			_onClientConnected = onClientConnected;

			_tcpListener = new TcpListener(_localBinding);
			_tcpListener.Start();
			_acceptThread = new Thread(AcceptThread);
			_acceptThread.Name = this.ToString();
			_acceptThread.Start();
		}

		public override string ToString()
		{
			return string.Format("TCP server on {0}", _localBinding);
		}

		private void AcceptThread()
		{
			try
			{
				while (true)
				{
					TcpListener tcpListener = _tcpListener;
					if (tcpListener == null)
					{
						break;
					}
					// Blocks until a client arrives. The callback runs on this thread, so the next
					// accept only happens after it returns.
					TcpClient tcpClient = tcpListener.AcceptTcpClient();
					Log.InfoFormat("AcceptThread accepted client on {0} from {1}", tcpClient.Client.LocalEndPoint, tcpClient.Client.RemoteEndPoint);
					_onClientConnected(tcpClient);
				}
			}
			catch (SocketException) {}
			catch (Exception ex)
			{
				// Any other exception also ends the thread, but it is logged.
				Log.InfoFormat("AcceptThread closes abnormally: {0}", ex);
			}
		}

		public void Dispose()
		{
			_tcpListener.Stop();
			if (!_acceptThread.Join(2000)) 
			{
				Log.FatalFormat("access thread must be killed");
				_acceptThread.Abort();
			}
		}
	}
}
