// Stand-in for a device (not rebuilt): the web socket end point of its GDS API, a minimal RFC 6455 server on
// this machine (TcpListener). It accepts clients on one path, checks Basic credentials when it holds any, and
// hands each text message to a handler; the handler's answers and events go back as text frames.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SollemexDeviceStandIn
{
	public class WebSocketServer : IDisposable
	{
		private const string HandshakeGuid = "258EAFA5-E914-47DA-95CA-C5AB0DC85B11";
		private const byte Text = 0x1, Close = 0x8, Ping = 0x9, Pong = 0xA;

		private readonly TcpListener listener;
		private readonly string path;
		private readonly string authorization;
		private readonly ConcurrentDictionary<Connection, bool> connections = new ConcurrentDictionary<Connection, bool>();

		/// <param name="port">The port on 127.0.0.1; 0 picks a free one.</param>
		/// <param name="path">The path clients must ask for, e.g. /gds/api.</param>
		/// <param name="user">With a password, the Basic credentials every client must send.</param>
		/// <param name="password">The password; null accepts clients without credentials.</param>
		public WebSocketServer(int port, string path, string user = null, string password = null)
		{
			this.listener = new TcpListener(IPAddress.Loopback, port);
			this.path = path;
			this.authorization = password == null ? null : "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
		}

		/// <summary>Called with each text message and the connection it came on.</summary>
		public event Action<Connection, string> MessageReceived;

		public int Port => ((IPEndPoint)this.listener.LocalEndpoint).Port;

		public void Start()
		{
			this.listener.Start();
			Task.Run(this.AcceptLoopAsync);
		}

		/// <summary>Sends a text message to every open connection.</summary>
		public void Broadcast(string message)
		{
			foreach (var connection in this.connections.Keys)
			{
				connection.Send(message);
			}
		}

		public void Dispose()
		{
			this.listener.Stop();
			foreach (var connection in this.connections.Keys)
			{
				connection.Dispose();
			}
		}

		private async Task AcceptLoopAsync()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = await this.listener.AcceptTcpClientAsync().ConfigureAwait(false);
				}
				catch (Exception)
				{
					return;
				}

				var _ = Task.Run(() => this.ServeAsync(client));
			}
		}

		private async Task ServeAsync(TcpClient client)
		{
			var stream = client.GetStream();
			try
			{
				var head = await ReadHeadAsync(stream).ConfigureAwait(false);
				if (!this.TryAnswerHandshake(head, out var answer))
				{
					await WriteAsync(stream, answer).ConfigureAwait(false);
					client.Close();
					return;
				}

				using (var connection = new Connection(client))
				{
					// Held before the handshake is answered, so a Dispose right after a client saw it connect closes it.
					this.connections[connection] = true;
					await WriteAsync(stream, answer).ConfigureAwait(false);
					await this.ReadLoopAsync(connection).ConfigureAwait(false);
					this.connections.TryRemove(connection, out _);
				}
			}
			catch (Exception)
			{
				client.Close();
			}
		}

		private bool TryAnswerHandshake(string head, out string answer)
		{
			var lines = head.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
			var requestLine = lines.Length > 0 ? lines[0].Split(' ') : new string[0];
			var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (var line in lines)
			{
				var colon = line.IndexOf(':');
				if (colon > 0)
				{
					headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
				}
			}

			if (requestLine.Length < 2 || requestLine[1] != this.path || !headers.TryGetValue("Sec-WebSocket-Key", out var key))
			{
				answer = "HTTP/1.1 404 Not Found\r\nConnection: close\r\nContent-Length: 0\r\n\r\n";
				return false;
			}

			if (this.authorization != null && (!headers.TryGetValue("Authorization", out var given) || given != this.authorization))
			{
				answer = "HTTP/1.1 401 Unauthorized\r\nWWW-Authenticate: Basic realm=\"device\"\r\nConnection: close\r\nContent-Length: 0\r\n\r\n";
				return false;
			}

			string accept;
			using (var sha1 = SHA1.Create())
			{
				accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key + HandshakeGuid)));
			}

			answer = "HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n";
			return true;
		}

		private async Task ReadLoopAsync(Connection connection)
		{
			var message = new MemoryStream();
			while (true)
			{
				var header = await connection.ReadExactlyAsync(2).ConfigureAwait(false);
				var final = (header[0] & 0x80) != 0;
				var opcode = (byte)(header[0] & 0x0F);
				long length = header[1] & 0x7F;
				if (length >= 126)
				{
					var extended = await connection.ReadExactlyAsync(length == 126 ? 2 : 8).ConfigureAwait(false);
					length = 0;
					foreach (var b in extended)
					{
						length = (length << 8) | b;
					}
				}

				var mask = (header[1] & 0x80) != 0 ? await connection.ReadExactlyAsync(4).ConfigureAwait(false) : null;
				var payload = await connection.ReadExactlyAsync((int)length).ConfigureAwait(false);
				for (var i = 0; mask != null && i < payload.Length; i++)
				{
					payload[i] ^= mask[i % 4];
				}

				switch (opcode)
				{
					case Close:
						connection.SendFrame(Close, payload);
						return;
					case Ping:
						connection.SendFrame(Pong, payload);
						break;
					case Pong:
						break;
					default:
						// Text frames and their continuations are joined until the final frame.
						message.Write(payload, 0, payload.Length);
						if (final)
						{
							var text = Encoding.UTF8.GetString(message.ToArray());
							message.SetLength(0);
							this.MessageReceived?.Invoke(connection, text);
						}

						break;
				}
			}
		}

		private static async Task<string> ReadHeadAsync(Stream stream)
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

			return head.ToString();
		}

		private static Task WriteAsync(Stream stream, string text)
		{
			var bytes = Encoding.ASCII.GetBytes(text);
			return stream.WriteAsync(bytes, 0, bytes.Length);
		}

		/// <summary>One accepted client.</summary>
		public class Connection : IDisposable
		{
			private readonly TcpClient client;
			private readonly Stream stream;
			private readonly object writeLock = new object();

			internal Connection(TcpClient client)
			{
				this.client = client;
				this.stream = client.GetStream();
			}

			public void Send(string message)
			{
				this.SendFrame(Text, Encoding.UTF8.GetBytes(message));
			}

			internal void SendFrame(byte opcode, byte[] payload)
			{
				var frame = new MemoryStream();
				frame.WriteByte((byte)(0x80 | opcode));
				if (payload.Length < 126)
				{
					frame.WriteByte((byte)payload.Length);
				}
				else if (payload.Length <= ushort.MaxValue)
				{
					frame.WriteByte(126);
					frame.WriteByte((byte)(payload.Length >> 8));
					frame.WriteByte((byte)payload.Length);
				}
				else
				{
					frame.WriteByte(127);
					for (var shift = 56; shift >= 0; shift -= 8)
					{
						frame.WriteByte((byte)((long)payload.Length >> shift));
					}
				}

				frame.Write(payload, 0, payload.Length);
				lock (this.writeLock)
				{
					try
					{
						this.stream.Write(frame.GetBuffer(), 0, (int)frame.Length);
					}
					catch (Exception)
					{
						// A client that went away gets nothing more.
					}
				}
			}

			internal async Task<byte[]> ReadExactlyAsync(int count)
			{
				var buffer = new byte[count];
				for (var read = 0; read < count;)
				{
					var n = await this.stream.ReadAsync(buffer, read, count - read).ConfigureAwait(false);
					if (n == 0)
					{
						throw new EndOfStreamException();
					}

					read += n;
				}

				return buffer;
			}

			public void Dispose()
			{
				this.client.Close();
			}
		}
	}
}
