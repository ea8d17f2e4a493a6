// Stand-in for vtortola.WebSockets.Rfc6455 (the RFC 6455 standard of the vtortola.WebSockets stand-in):
// the handshake answer and the framing of RFC 6455. Server frames go unmasked; client frames are unmasked
// on reading, a ping is answered with a pong and a close with a close.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace vtortola.WebSockets.Rfc6455
{
	public static class WebSocketFactoryCollectionExtensions
	{
		public static void RegisterRfc6455(this WebSocketFactoryCollection standards)
		{
			standards.Add(new WebSocketFactoryRfc6455());
		}
	}

	public class WebSocketFactoryRfc6455 : WebSocketFactory
	{
		private const string AcceptGuid = "258EAFA5-E914-47DA-95CA-C5AB0DC85B11";

		public override string Version => "13";

		public override async Task<WebSocket> AcceptAsync(Stream connection, IDictionary<string, string> requestHeaders)
		{
			string accept;
			using (var sha1 = SHA1.Create())
			{
				accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(requestHeaders["Sec-WebSocket-Key"] + AcceptGuid)));
			}

			var answer = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\n"
				+ $"Sec-WebSocket-Accept: {accept}\r\n\r\n");
			await connection.WriteAsync(answer, 0, answer.Length).ConfigureAwait(false);
			return new WebSocketRfc6455(connection);
		}
	}

	internal class WebSocketRfc6455 : WebSocket
	{
		private const byte Text = 0x1, Close = 0x8, Ping = 0x9, Pong = 0xA;

		private readonly Stream connection;
		private readonly SemaphoreSlim writeLock = new SemaphoreSlim(1, 1);
		private volatile bool connected = true;

		public WebSocketRfc6455(Stream connection)
		{
			this.connection = connection;
			Task.Run(this.ReadLoopAsync);
		}

		public override bool IsConnected => this.connected;

		public override Task WriteStringAsync(string data)
		{
			if (!this.connected)
			{
				throw new IOException("The web socket is closed.");
			}

			return this.WriteFrameAsync(Text, Encoding.UTF8.GetBytes(data));
		}

		private async Task WriteFrameAsync(byte opcode, byte[] payload)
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
			await this.writeLock.WaitAsync().ConfigureAwait(false);
			try
			{
				await this.connection.WriteAsync(frame.GetBuffer(), 0, (int)frame.Length).ConfigureAwait(false);
			}
			finally
			{
				this.writeLock.Release();
			}
		}

		private async Task ReadLoopAsync()
		{
			try
			{
				while (true)
				{
					var header = await this.ReadExactlyAsync(2).ConfigureAwait(false);
					var opcode = (byte)(header[0] & 0x0F);
					long length = header[1] & 0x7F;
					if (length >= 126)
					{
						var extended = await this.ReadExactlyAsync(length == 126 ? 2 : 8).ConfigureAwait(false);
						length = 0;
						foreach (var b in extended)
						{
							length = (length << 8) | b;
						}
					}

					var mask = (header[1] & 0x80) != 0 ? await this.ReadExactlyAsync(4).ConfigureAwait(false) : null;
					var payload = await this.ReadExactlyAsync((int)length).ConfigureAwait(false);
					for (var i = 0; mask != null && i < payload.Length; i++)
					{
						payload[i] ^= mask[i % 4];
					}

					if (opcode == Close)
					{
						this.connected = false;
						await this.WriteFrameAsync(Close, payload).ConfigureAwait(false);
						break;
					}

					if (opcode == Ping)
					{
						await this.WriteFrameAsync(Pong, payload).ConfigureAwait(false);
					}
				}
			}
			catch (Exception)
			{
			}

			this.connected = false;
			this.connection.Dispose();
		}

		private async Task<byte[]> ReadExactlyAsync(int count)
		{
			var buffer = new byte[count];
			for (var read = 0; read < count;)
			{
				var n = await this.connection.ReadAsync(buffer, read, count - read).ConfigureAwait(false);
				if (n == 0)
				{
					throw new EndOfStreamException();
				}

				read += n;
			}

			return buffer;
		}
	}
}
