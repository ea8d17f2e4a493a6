// Stand-in for vtortola.WebSockets (a web socket server library that no registry serves in the API called):
// the listener, its options and the socket, with the members that Selsatia.Service.HostManager calls.
// It does the real work over TcpListener: the HTTP upgrade handshake of the registered standards (RFC 6455).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace vtortola.WebSockets
{
	public enum PingMode
	{
		/// <summary>No pings are sent to the clients.</summary>
		Disabled
	}

	public class WebSocketListenerOptions
	{
		public PingMode PingMode { get; set; }

		public WebSocketFactoryCollection Standards { get; } = new WebSocketFactoryCollection();
	}

	/// <summary>Creates the sockets of one version of the web socket protocol.</summary>
	public abstract class WebSocketFactory
	{
		/// <summary>The value of Sec-WebSocket-Version that this standard answers.</summary>
		public abstract string Version { get; }

		/// <summary>Writes the handshake answer for the client's key and wraps the connection.</summary>
		public abstract Task<WebSocket> AcceptAsync(Stream connection, IDictionary<string, string> requestHeaders);
	}

	public class WebSocketFactoryCollection : Collection<WebSocketFactory>
	{
	}

	public abstract class WebSocket
	{
		public abstract bool IsConnected { get; }

		/// <summary>Sends one text message.</summary>
		public abstract Task WriteStringAsync(string data);
	}

	/// <summary>Accepts web socket clients on one TCP end point.</summary>
	public class WebSocketListener
	{
		private readonly TcpListener listener;
		private readonly WebSocketListenerOptions options;

		public WebSocketListener(IPEndPoint endpoint, WebSocketListenerOptions options)
		{
			this.listener = new TcpListener(endpoint);
			this.options = options;
		}

		public Task StartAsync()
		{
			this.listener.Start();
			return Task.FromResult(true);
		}

		/// <summary>
		/// Waits for the next client and completes its handshake; a request that is no web socket upgrade of a
		/// registered version is answered with 400 and throws.
		/// </summary>
		public async Task<WebSocket> AcceptWebSocketAsync(CancellationToken cancellation)
		{
			cancellation.ThrowIfCancellationRequested();
			var client = await this.listener.AcceptTcpClientAsync().ConfigureAwait(false);
			var stream = client.GetStream();
			try
			{
				var headers = await ReadRequestHeadAsync(stream).ConfigureAwait(false);
				headers.TryGetValue("Sec-WebSocket-Version", out var version);
				headers.TryGetValue("Upgrade", out var upgrade);
				foreach (var factory in this.options.Standards)
				{
					if (factory.Version == version && "websocket".Equals(upgrade, StringComparison.OrdinalIgnoreCase))
					{
						return await factory.AcceptAsync(stream, headers).ConfigureAwait(false);
					}
				}

				var refusal = Encoding.ASCII.GetBytes("HTTP/1.1 400 Bad Request\r\nConnection: close\r\nContent-Length: 0\r\n\r\n");
				await stream.WriteAsync(refusal, 0, refusal.Length).ConfigureAwait(false);
				throw new WebSocketException("The request is no web socket upgrade of a registered version.");
			}
			catch
			{
				client.Close();
				throw;
			}
		}

		/// <summary>Reads the request line and headers up to the empty line.</summary>
		private static async Task<IDictionary<string, string>> ReadRequestHeadAsync(Stream stream)
		{
			var head = new StringBuilder();
			var buffer = new byte[1];
			while (!head.ToString().EndsWith("\r\n\r\n", StringComparison.Ordinal))
			{
				if (await stream.ReadAsync(buffer, 0, 1).ConfigureAwait(false) == 0 || head.Length > 16384)
				{
					throw new IOException("The connection closed before the request head ended.");
				}

				head.Append((char)buffer[0]);
			}

			var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (var line in head.ToString().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
			{
				var colon = line.IndexOf(':');
				if (colon > 0)
				{
					headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
				}
			}

			return headers;
		}
	}
}
