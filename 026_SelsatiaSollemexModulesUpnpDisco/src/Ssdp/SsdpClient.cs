/*
 * Sends SSDP search requests and receives SSDP traffic over two independent UDP sockets. One is a
 * listener bound to port 1900 and joined to the multicast group. The other is a discovery socket
 * on a system-chosen port that sends searches and receives replies. Each socket has a WorkerThread
 * that blocks in ReceiveFrom, decodes datagrams as ASCII and hands them to HandleSsdpMessage,
 * which parses them on thread-pool tasks and raises SsdpEvent for non-null results. StartDiscovery
 * must run before Discover.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.Handler;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Ssdp
{
	public class SsdpClient : ISsdpClient
	{
		/// <summary>
		/// Both requests go to the standard SSDP multicast group and port and search only for the
		/// device type in the ST header. MX 3 lets responders spread their replies over up to three
		/// seconds.
		/// </summary>
		private const string DiscoveryRequest = "M-SEARCH * HTTP/1.1\r\n" +
													"HOST: 239.255.255.250:1900\r\n" +
													"MAN: \"ssdp:discover\"\r\n" +
													"MX: 3\r\n" +
													"ST: urn:selsatia-de:device:Device:1\r\n" +
													"USER-AGENT: Selsatia Protocol/2.0 UPnP/1.1 Selsatia SSDP Client/2.0\r\n\r\n";

		private const string DiscoveryWithRequestIdRequestFormat = "M-SEARCH * HTTP/1.1\r\n" +
																	"HOST: 239.255.255.250:1900\r\n" +
																	"MAN: \"ssdp:discover\"\r\n" +
																	"MX: 3\r\n" +
																	"ST: urn:selsatia-de:device:Device:1\r\n" +
																	"USER-AGENT: Selsatia Protocol/2.0 UPnP/1.1 Selsatia SSDP Client/2.0\r\n" +
																	"RID: {0}\r\n\r\n";

		private const string SsdpMulticastAddress = "239.255.255.250";
		private const int SsdpPort = 1900;

		private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(SsdpClient));

		private readonly ISsdpTelegramHandler ssdpTelegramHandler;

		private Socket ssdpSocket;
		private Socket discoverySocket;
		private WorkerThread workerThreadListener;
		private WorkerThread workerThreadDiscovery;
		/// <summary>
		/// The UI culture of the thread that called StartListener, reapplied on each dispatch task.
		/// It stays null until the listener starts, and until then tasks keep the thread-pool
		/// default.
		/// </summary>
		private CultureInfo culture;

		public SsdpClient(ISsdpTelegramHandler ssdpTelegramHandler)
		{
			this.ssdpTelegramHandler = ssdpTelegramHandler;
		}

		public string LocalIpAddress { get; set; }

		public bool IsListening
		{
			get
			{
				return this.ssdpSocket != null;
			}
		}

		public bool IsDiscovering
		{
			get
			{
				return this.discoverySocket != null;
			}
		}

		public event Action<object, ISsdpEventArgs> SsdpEvent;

		public bool StartListener(bool deviceStackOnly = true)
		{
			if (this.ssdpSocket == null)
			{
				// An empty LocalIpAddress binds to all interfaces. Any other value must parse as
				// an IP address, and Parse runs outside the try block, so a bad value throws to
				// the caller.
				var bindIpAddress = string.IsNullOrEmpty(this.LocalIpAddress) ? IPAddress.Any : IPAddress.Parse(this.LocalIpAddress);
				var bindAddress = new IPEndPoint(bindIpAddress, SsdpPort);

				try
				{
					this.ssdpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
					// ReuseAddress must be set before Bind so several sockets on the host can
					// share port 1900.
					this.ssdpSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);
					this.ssdpSocket.Bind(bindAddress);
					// Membership in the SSDP group on the chosen interface is what makes multicast
					// datagrams reach this socket.
					this.ssdpSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(IPAddress.Parse(SsdpMulticastAddress), bindIpAddress));
					this.culture = Thread.CurrentThread.CurrentUICulture;

					this.workerThreadListener = new WorkerThread(this.ssdpSocket, HandleSsdpMessage);
					this.workerThreadListener.Start();

					Log.InfoFormat("SSDP server bind successful [{0}]", bindAddress);
					return true;
				}
				catch (Exception e)
				{
					// On failure the partly built socket is closed and the field reset so a later
					// call can retry. The method then returns false, just as it does when the
					// listener is already running.
					Log.Info(string.Format("SSDP server bind failed [{0}]", bindAddress), e);
					if (this.ssdpSocket != null)
					{
						this.ssdpSocket.Close();
						this.ssdpSocket = null;
					}
				}
			}

			return false;
		}

		public bool StartDiscovery(bool deviceStackOnly = true)
		{
			if (this.discoverySocket == null)
			{
				// Setup failures here are not caught; they reach the caller and the field stays
				// null.
				this.discoverySocket = CreateDiscoverySocket(this.LocalIpAddress);

				this.workerThreadDiscovery = new WorkerThread(this.discoverySocket, HandleSsdpMessage);
				this.workerThreadDiscovery.Start();

				return true;
			}

			return false;
		}

		public bool Discover()
		{
			// Returns false if StartDiscovery has not run, because no discovery socket exists yet.
			return this.SendDiscoveryRequest(DiscoveryRequest);
		}

		public bool StopListener()
		{
			if (this.ssdpSocket != null)
			{
				// Closing the socket first makes the worker's blocking ReceiveFrom fail, which
				// ends its loop so the Stop below can join the thread.
				this.ssdpSocket.Shutdown(SocketShutdown.Both);
				this.ssdpSocket.Close();
				this.ssdpSocket.Dispose();
				this.ssdpSocket = null;
			}

			if (this.workerThreadListener != null)
			{
				this.workerThreadListener.Stop();
				this.workerThreadListener = null;
			}

			return true;
		}

		public bool StopDiscovery()
		{
			if (this.discoverySocket != null)
			{
				this.discoverySocket.Shutdown(SocketShutdown.Both);
				this.discoverySocket.Close();
				this.discoverySocket.Dispose();
				this.discoverySocket = null;
			}

			if (this.workerThreadDiscovery != null)
			{
				this.workerThreadDiscovery.Stop();
				this.workerThreadDiscovery = null;
			}

			return false;
		}

		public bool Discover(string requestId)
		{
			return this.SendDiscoveryRequest(string.Format(DiscoveryWithRequestIdRequestFormat, requestId));
		}

		public void Dispose()
		{
			try
			{
				this.StopListener();
			}
			finally
			{
				// The finally block ensures StopDiscovery runs even if StopListener throws.
				this.StopDiscovery();
			}
		}

		private static Socket CreateDiscoverySocket(string bindIpAddress)
		{
			var multicastInterface = string.IsNullOrEmpty(bindIpAddress) ? IPAddress.Any : IPAddress.Parse(bindIpAddress);
			var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			// Port 0 lets the system choose a free port, and replies to searches arrive on that
			// port.
			var endPoint = new IPEndPoint(multicastInterface, 0);
			socket.Bind(endPoint);
			// Multicast leaves through the chosen interface. TTL 64 limits router hops, and
			// loopback lets sockets on this host, including a listener, receive the search.
			socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, multicastInterface.GetAddressBytes());
			socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, 64);
			socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastLoopback, true);

			return socket;
		}

		private bool SendDiscoveryRequest(string message)
		{
			if (this.discoverySocket != null)
			{
				var messageBytes = Encoding.ASCII.GetBytes(message);
				var destinationEndpoint = new IPEndPoint(IPAddress.Parse(SsdpMulticastAddress), SsdpPort);

				var sent = this.discoverySocket.SendTo(messageBytes, destinationEndpoint);
				// ASCII encodes one byte per character, so a complete send returns exactly the
				// string length.
				if (sent == message.Length)
				{
					return true;
				}
			}

			return false;
		}

		private void HandleSsdpMessage(string message, IPEndPoint endPoint)
		{
			this.DispatchSsdpTelegramAsync(message, endPoint);
		}

		private Task DispatchSsdpTelegramAsync(string message, IPEndPoint endPoint)
		{
			// Keeps slow parsing off the receive loop. The task is not awaited;
			// DispatchSsdpTelegram catches its own exceptions.
			return Task.Run(() =>
			{
				if (this.culture != null)
				{
					Thread.CurrentThread.CurrentUICulture = this.culture;
				}
				this.DispatchSsdpTelegram(message, endPoint);
			});
		}

		private void DispatchSsdpTelegram(string message, IPEndPoint endPoint)
		{
			try
			{
				var ssdpEventArgs = this.ssdpTelegramHandler.Handle(message, endPoint);
				// A null result means the handler did not produce event data, so nothing is
				// raised.
				if (ssdpEventArgs != null)
				{
					if (this.SsdpEvent != null)
					{
						this.SsdpEvent(this, ssdpEventArgs);
					}
					else
					{
						Log.InfoFormat("SSDP: no listeners registerd [{0}]", this.LocalIpAddress);
					}
				}
			}
			catch (Exception e)
			{
				Log.Debug(string.Format("SSDP telegram could not be parsed ({0})", endPoint), e);
			}
		}

		private class WorkerThread : IDisposable
		{
			private readonly Socket socket;
			private readonly Action<string, IPEndPoint> @delegate;

			private Thread thread;

			public WorkerThread(Socket socket, Action<string, IPEndPoint> @delegate)
			{
				if (socket == null)
				{
					throw new ArgumentNullException("socket");
				}

				if (@delegate == null)
				{
					throw new ArgumentNullException("delegate");
				}

				this.socket = socket;
				this.@delegate = @delegate;
			}

			public void Start()
			{
				if (this.thread == null)
				{
					// A background thread does not keep the process alive while blocked in
					// ReceiveFrom. A second Start call while a thread exists does nothing.
					this.thread = new Thread(o => WorkerThreadFunction(this)) { IsBackground = true };
					this.thread.Start();
				}
			}

			public bool Stop(int waitForWorkerInMs = 1000)
			{
				var succeeded = false;
				if (this.thread != null)
				{
					// Waits up to waitForWorkerInMs (1000 ms by default), then aborts the thread
					// in either case. The result only reports whether the join finished in time.
					if (this.thread.Join(waitForWorkerInMs))
					{
						succeeded = true;
					}
					else
					{
						Log.DebugFormat("Could not wait until worker thread is stopped.");
					}

					this.thread.Abort();
					this.thread = null;
				}

				return succeeded;
			}

			public void Dispose()
			{
				this.Stop();
			}

			private static void WorkerThreadFunction(object parameter)
			{
				var buffer = new byte[8192];
				var received = 0;
				try
				{
					var instance = (WorkerThread)parameter;

					Log.InfoFormat("SsdpClient WorkerThreadFunction entry [ThreadId={0}]",
								Thread.CurrentThread.ManagedThreadId);

					do
					{
						// A new endpoint is passed each time because ReceiveFrom overwrites it
						// with the sender's address, which then goes to the delegate.
						EndPoint endPoint = new IPEndPoint(IPAddress.Any, SsdpPort);
						received = instance.socket.ReceiveFrom(buffer, ref endPoint);
						if (received > 0)
						{
							// Errors are caught per telegram, so one bad message does not end the
							// loop.
							try
							{
								var telegram = Encoding.ASCII.GetString(buffer, 0, received);
								instance.@delegate(telegram, endPoint as IPEndPoint);
							}
							catch (Exception e)
							{
								Log.Error(string.Format("SSDP telegram could not be handled ({0})", endPoint), e);
							}
						}
						else
						{
							Log.ErrorFormat("received={0}", received);
						}
					} while (received > 0);
				}
				catch (Exception e)
				{
					Log.Debug("SsdpClient.ReceiveCallback() failed.", e);
				}
				finally
				{
					Log.InfoFormat("SsdpClient WorkerThreadFunction exited [ThreadId={0},Received={1}]",
						Thread.CurrentThread.ManagedThreadId, received);
				}
			}
		}
	}
}
