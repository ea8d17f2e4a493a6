/*
 * Keeps a set of WebSocket clients connected on a loopback port and pushes change-event XML to
 * them. Start runs an endless accept loop that adds each accepted socket to the shared Clients
 * list. NotifyClients sends the XML text to connected clients and drops any client that is
 * disconnected or whose send throws. Every access to Clients goes through lock(Clients), since
 * accepting and notifying can run at the same time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Autofac;
using log4net;
using Selsatia.BaseSystem.Helper;
using Selsatia.Service.Configuration.PipingAdapter;
using vtortola.WebSockets;
using vtortola.WebSockets.Rfc6455;

namespace Selsatia.Service.HostManager
{
	internal class ClientNotifier : IClientNotifier, IStartable
	{
		private readonly IServiceManagerConfiguration serviceManagerConfiguration;
		private IList<WebSocket> Clients = new List<WebSocket>();

		public ClientNotifier(IServiceManagerConfiguration serviceManagerConfiguration)
		{
			this.serviceManagerConfiguration = serviceManagerConfiguration;
		}

		public async void Start()
		{
			// With ping disabled, a dead peer is only noticed when IsConnected turns false or a
			// write fails in NotifyClients.
			WebSocketListenerOptions options = new WebSocketListenerOptions
			{
				PingMode = PingMode.Disabled
			};

			options.Standards.RegisterRfc6455();

			var server = new WebSocketListener(new IPEndPoint(IPAddress.Loopback, this.serviceManagerConfiguration.NotificationPort), options);
			server.StartAsync();

			var ct = default(CancellationToken);
			while (true)
			{
				// await incoming request
				try
				{
					var webSocket = await server.AcceptWebSocketAsync(ct).ConfigureAwait(false);
					lock (this.Clients) this.Clients.Add(webSocket);
				}
				catch (Exception)
				{
				}
			}
		}

		public async void NotifyClients(XElement changeEvents)
		{
			WebSocket[] snapshot;
			// Sending works on a copy, so removals inside the loop do not change the list being
			// enumerated, and no lock is held while a send is awaited.
			lock (this.Clients) snapshot = this.Clients.ToArray();
			foreach (var client in snapshot)
			{
				if (client.IsConnected)
				{
					try
					{
						await client.WriteStringAsync(changeEvents.ToString());
					}
					catch (Exception)
					{
						lock (this.Clients) this.Clients.Remove(client);
					}

					continue;
				}

				lock (this.Clients) this.Clients.Remove(client);
			}
		}
	}
}
