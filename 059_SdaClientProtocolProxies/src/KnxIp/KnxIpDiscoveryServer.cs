/*
 * Listens for KNX/IP discovery search requests on every usable IPv4 interface. Each request goes
 * to subscribers along with a callback that sends the answer from the socket the request came in
 * on. A single shared instance is reference counted: GetRunningServerInstance returns a
 * KnxIpDiscoveryServerRef whose constructor adds a reference and whose Dispose removes it. The
 * first reference starts one bound UDP socket and receiver thread per address. The last reference
 * stops them and clears the shared instance, so the next request builds a fresh one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using SdaClientProtocolProxies.KnxIp.KnxIpMessages;
using log4net;
using AddressFamily = System.Net.Sockets.AddressFamily;
using IPAddress = System.Net.IPAddress;
using ProtocolType = System.Net.Sockets.ProtocolType;

namespace SdaClientProtocolProxies.KnxIp
{
	public class KnxIpDiscoveryServer
	{
		private static ILog Log = LogManager.GetLogger("SdaWindowsClient.KnxIpDiscoveryServer");
		/// <summary>
		/// The current shared instance; Stop sets it back to null.
		/// </summary>
		private static KnxIpDiscoveryServer _this;
		/// <summary>
		/// Static, so it guards both the singleton field and the reference count.
		/// </summary>
		private static object _lock = new object();
		/// <summary>
		/// One receiver thread and its socket per bound interface address.
		/// </summary>
		private List<Tuple<Thread, UdpClient>> _discoveryReceiver = new List<Tuple<Thread, UdpClient>>();
		private int _refCount = 0;

		private event KnxIpDiscoveryServerRef.SearchRequestReceived OnSearchRequest;

		private KnxIpDiscoveryServer()
		{
		}

		/// <summary>
		/// Throws when no reference is held. The step down to zero stops all sockets and threads
		/// while the lock is still held.
		/// </summary>
		private void Release()
		{
			lock (_lock)
			{
				if (_refCount == 0)
				{
					throw new InvalidOperationException("call to release with refcount == 0");
				}
				_refCount--;
				if (_refCount == 0)
				{
					Stop();
				}
				Log.DebugFormat("discovery server release, new refcount = {0}", _refCount);
			}
		}

		private void AddRef()
		{
			lock (_lock)
			{
				_refCount++;
				// Only the step from zero to one starts the sockets, so later references share
				// them.
				if (_refCount == 1)
				{
					Start();
				}
				Log.DebugFormat("discovery server addref, new refcount = {0}", _refCount);
			}
		}

		private void Start()
		{
			var usableAddresses = GetIpAddressesToBind();

			foreach (var ad in usableAddresses)
			{
				UdpClient sock = new UdpClient();
				// Address reuse lets each of these sockets, and other programs, bind the same
				// port.
				sock.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
				sock.ExclusiveAddressUse = false;
				sock.Client.Bind(new IPEndPoint(ad, 3671));
				var adr = IPAddress.Parse(GlobalSettings.KnxIpMulticastAddress);
				// Joins the multicast group on this interface's own address, so each socket
				// receives the group traffic of one interface.
				sock.JoinMulticastGroup(adr,ad);
				Thread discoverThread = new Thread(LocalDiscoveryReceiver)
				{
					Name = string.Format("Discovery thread for {0}", sock.Client.LocalEndPoint)
				};
				_discoveryReceiver.Add(new Tuple<Thread, UdpClient>(discoverThread, sock));
				// The socket is passed as the thread argument, so each thread reads only its own
				// socket.
				discoverThread.Start(sock);
				Log.InfoFormat("created discovery socket and worker thread for {0}", ad);
			}
		}

		private void Stop()
		{
			// All sockets are closed first, which makes the blocking Receive calls fail so their
			// threads leave the loop; only then is each thread awaited for up to one second.
			foreach (var discoveryReceiver in _discoveryReceiver)
			{
				discoveryReceiver.Item2.Close();
			}
			foreach (var discoveryReceiver in _discoveryReceiver)
			{
				if (!discoveryReceiver.Item1.Join(1000))
				{
					Log.FatalFormat("failed to terminate discovery thread {0}", discoveryReceiver.Item1);
					discoveryReceiver.Item1.Abort();
				}
			}
			_discoveryReceiver.Clear();
			// Clearing the instance makes the next GetRunningServerInstance create a new server.
			_this = null;
		}

		/// <summary>
		/// Takes at most one address per interface: the first IPv4 unicast address of an interface
		/// that is up, supports multicast, lists multicast addresses and has IPv4 properties,
		/// skipping 127.0.0.1.
		/// </summary>
		private static IPAddress[] GetIpAddressesToBind()
		{
			List<IPAddress> adrList = new List<IPAddress>();
			foreach (NetworkInterface netInterface in NetworkInterface.GetAllNetworkInterfaces())
			{
				IPInterfaceProperties ipProps = netInterface.GetIPProperties();
				if (ipProps.MulticastAddresses.Any() && netInterface.SupportsMulticast)
				{
					if (netInterface.OperationalStatus == OperationalStatus.Up)
					{
						IPv4InterfaceProperties ipv4Props = netInterface.GetIPProperties().GetIPv4Properties();
						if (ipv4Props != null)
						{
							IPAddress ad = ipProps.UnicastAddresses.Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork).Select(i => i.Address).FirstOrDefault();
							if (ad != null && !ad.Equals(IPAddress.Loopback))
							{
								adrList.Add(ad);
							}
						}
					}
				}
			}
			return adrList.ToArray();
		}

		#region Local discovery

		private void LocalDiscoveryReceiver(object socket)
		{
			UdpClient localDisoverySocket = (UdpClient)socket;
			// Reused by ref on every Receive, which overwrites it with the sender of the datagram
			// just read.
			IPEndPoint rcvEp = new IPEndPoint(IPAddress.Any, 0);
			while (true)
			{
				try
				{
					var sock = localDisoverySocket.Client;
					if (sock == null)
					{
						break;
					}
					Log.DebugFormat("start reading discovery telegrams on {0}", sock.LocalEndPoint);
					var data = localDisoverySocket.Receive(ref rcvEp);
					if (SearchRequest.IsOfType(data) || SearchRequestExtended.IsOfType(data))
					{
						// Data matching the plain type is parsed as SearchRequest; otherwise it is
						// parsed as SearchRequestExtended.
						SearchRequest request = SearchRequest.IsOfType(data) ? new SearchRequest() : (SearchRequest)new SearchRequestExtended();
						request.FromByteArray(data);
						Log.DebugFormat("{0} received from {1}", request, rcvEp);
						if (OnSearchRequest != null)
						{
							// The callback captures this thread's socket, so a subscriber's answer
							// leaves through the interface the request arrived on.
							OnSearchRequest(rcvEp, request,
								(response, targetEndpoint) => { localDisoverySocket.Send((byte[])response, (int)response.TotalLength, targetEndpoint); });
						}
					}
					else
					{
						// Anything that is neither a request nor a response is logged, unless its
						// header names one of the service types listed below.
						if (!SearchResponse.IsOfType(data) && !SearchResponseExtended.IsOfType(data))
						{
							//search responses are ok, because they are sent from us
							ServiceTypeId serviceTypeId;
							ServiceTypeId[] uselessTels =
							{
								ServiceTypeId.RoutingIndication, ServiceTypeId.SecureWrapper, ServiceTypeId.TimerNotify
							};
							if (!(KnxIpMessages.Header.TryGetServiceTypeId(data, out serviceTypeId) &&
							      uselessTels.Contains(serviceTypeId))) // be quiet for some well known tels
							{
								Log.InfoFormat("unexpected tel in discovery rcv from {0}: {1} - {2}", rcvEp,
									KnxIpMessages.Header.TryGetServiceTypeIdAsString(data), ByteArrayExtensionUtils.ByteArrayToString(data));
							}
						}
					}
				}
				catch (SocketException ex)
				{
					if ((ex.ErrorCode == 10004) || (ex.ErrorCode == 10054))
					{
						//interrupted function call (normal, when closed due to application termination) or "port unreachable"
						Log.DebugFormat("stopping local discovery receive thread by socket ex {0}", ex.Message);
						break;
					}
					else
					{
						// Other socket errors are logged and the loop keeps receiving.
						Log.FatalFormat("exc in local discovery rcv thread: {0}", ex.Message);
					}
				}
				catch (ObjectDisposedException)
				{
					Log.Debug("stopping local discovery receive thread by ObjectDisposedEx");
					break;
				}
			}
		}

		#endregion Local discovery

		public static KnxIpDiscoveryServerRef GetRunningServerInstance()
		{
			// Held with the AddRef, so no second server is created and no reference attaches to a
			// server that a last Release is stopping.
			lock (_lock)
			{
				if (_this == null)
				{
					_this = new KnxIpDiscoveryServer();
				}
				return new KnxIpDiscoveryServerRef(_this); // every call leads to addref, dispose leads to release
			}
		}

		public class KnxIpDiscoveryServerRef : IDisposable
		{
			/// <summary>
			/// Subscribers get the sender, the parsed request, and a callback that takes the
			/// response and its target endpoint.
			/// </summary>
			public delegate void SearchRequestReceived(IPEndPoint sender, SearchRequest request, Action<SearchResponse, IPEndPoint> sendResponse);
			private readonly KnxIpDiscoveryServer _server;

			public KnxIpDiscoveryServerRef(KnxIpDiscoveryServer server)
			{
				_server = server;
				// Each Ref holds exactly one reference, taken here and given back in Dispose, so
				// disposing the same Ref twice releases twice.
				_server.AddRef();
				_server.OnSearchRequest += ServerOnOnSearchRequest;
			}

			public event SearchRequestReceived OnSearchRequest;

			public void Dispose()
			{
				// Unsubscribes before releasing, so this Ref gets no further requests even if this
				// release stops the sockets.
				_server.OnSearchRequest -= ServerOnOnSearchRequest;
				_server.Release();
			}

			private void ServerOnOnSearchRequest(IPEndPoint sender, SearchRequest request, Action<SearchResponse, IPEndPoint> sendResponse)
			{
				if (OnSearchRequest != null)
				{
					OnSearchRequest(sender, request, sendResponse);
				}
			}
		}
	}
}
