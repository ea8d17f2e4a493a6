using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SdaClientProtocolProxies.ProxyHandlers;
using SdaClientProtocolProxies.Settings;
using SdaClientProtocolProxies.TcpUdpProxies;
using Xunit;

namespace SdaClientProtocolProxies.Tests
{
	public class ProxyTests
	{
		[Fact]
		public void TcpProxyCarriesDataToRemoteEndpoint()
		{
			var echo = new TcpListener(IPAddress.Loopback, 0);
			echo.Start();
			new Thread(() =>
			{
				using (var remote = echo.AcceptTcpClient())
				{
					var buffer = new byte[100];
					var stream = remote.GetStream();
					var count = stream.Read(buffer, 0, buffer.Length);
					stream.Write(buffer, 0, count);
					Thread.Sleep(500);
				}
			}) { IsBackground = true }.Start();
			var localPort = Loopback.FreeTcpPort();
			var settings = ServiceIdSettings.GetSettingsWithCache(Loopback.Connection.ServiceId).TcpSettings;
			settings.TcpProxyList.Add(new TcpProxySetting(IPAddress.Loopback, (uint)((IPEndPoint)echo.LocalEndpoint).Port, (uint)localPort));
			var notifications = new Notifications();
			var log = new List<string>();
			try
			{
				using (var handler = new TcpHandler(Loopback.Connection, log.Add, notifications))
				{
					handler.DoExpose();
					Assert.True(handler.IsExposed);
					using (var client = new TcpClient())
					{
						client.Connect(IPAddress.Loopback, localPort);
						var stream = client.GetStream();
						stream.ReadTimeout = 5000;
						stream.Write(Encoding.ASCII.GetBytes("ping"), 0, 4);
						var buffer = new byte[4];
						Assert.Equal(4, stream.Read(buffer, 0, 4));
						Assert.Equal("ping", Encoding.ASCII.GetString(buffer));
					}
					Assert.Single(notifications.Opened);
				}
			}
			finally
			{
				settings.TcpProxyList.Clear();
				echo.Stop();
			}
		}

		[Fact]
		public void TcpProxyWithoutPortsFailsToStart()
		{
			var client = Loopback.Connection.Client;
			var setting = new TcpProxySetting(IPAddress.Loopback, 80, 0);
			var proxy = new TcpProxy(setting, line => { }, new Notifications(), TcpConnectionSendOptions.Default, "TCP");
			Assert.Throws<SdaException>(() => proxy.Start(client));
			Assert.Contains("port is 0", setting.ConnectionErrorInfo);
		}

		[Fact]
		public void LatencyTestEchoesEveryTelegram()
		{
			var tester = new UdpLatencyTester(Loopback.Connection.Client);
			Assert.True(tester.Run(5, 16));
			Assert.Equal(5u, tester.ActualTelegramCount);
			Assert.True(tester.MaxDuration >= tester.MinDuration);
		}

		[Fact]
		public void InvalidServiceIdIsRejected()
		{
			var ex = Assert.Throws<ArgumentException>(() => new ServiceId("no such id!"));
			Assert.Equal("Quick Connect ID NO SUCH ID! is not valid in this SDA client version.", ex.Message);
		}
	}
}
