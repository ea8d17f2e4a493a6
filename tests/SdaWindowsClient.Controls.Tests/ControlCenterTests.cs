using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using LibSdaClient;
using SdaClientProtocolProxies;
using SdaClientProtocolProxies.Settings;
using SdaWindowsClient.ViewModels;
using Xunit;

namespace SdaWindowsClient.Controls.Tests
{
	/// <summary>
	/// The connect view model hands each state of its connection to the control center of the
	/// service: connected (a live client), broken (no client, auto-reconnect running) and reconnected.
	/// The view model itself is WPF and doesn't load under Mono; its control center does.
	/// </summary>
	public class ControlCenterTests
	{
		private readonly List<string> _log = new List<string>();
		private readonly ActiveConnection _connected;

		public ControlCenterTests()
		{
			ServiceIdSettings.SettingsDirectory = Path.Combine(Path.GetTempPath(), "sda-client-tests-" + Guid.NewGuid().ToString("N"));
			var client = new SdaClient("<SdaClient><Service Id=\"TESTSERVICE1\" DisplayName=\"Test\"/></SdaClient>");
			Assert.Equal(SdaClient.ConnectResult.Success, client.Connect("TESTSERVICE1", 1000));
			_connected = new ActiveConnection(client);
		}

		[Fact]
		public void ProxiesFollowConnectionThroughDropAndReconnect()
		{
			var port = FreePort();
			AddProxy(port);
			var controlCenter = new ControlCenterViewModel(_connected.ServiceId, _log.Add);

			controlCenter.ActiveConnection = _connected;
			Assert.False(IsFree(port));

			controlCenter.ActiveConnection = new ActiveConnection(_connected.ServiceId);
			Assert.True(IsFree(port));

			controlCenter.ActiveConnection = new ActiveConnection(_connected.Client);
			Assert.False(IsFree(port));

			controlCenter.Dispose();
			Assert.True(IsFree(port));
		}

		[Fact]
		public void ProxyOnTakenPortIsSkippedAndOthersOpen()
		{
			var taken = new TcpListener(IPAddress.Any, 0);
			taken.Start();
			var port = FreePort();
			AddProxy((uint)((IPEndPoint)taken.LocalEndpoint).Port);
			AddProxy(port);
			var controlCenter = new ControlCenterViewModel(_connected.ServiceId, _log.Add);

			controlCenter.ActiveConnection = _connected;

			Assert.False(IsFree(port));
			Assert.Single(_log);
			controlCenter.Dispose();
			taken.Stop();
		}

		private void AddProxy(uint localPort)
		{
			ServiceIdSettings.GetSettingsWithCache(_connected.ServiceId).TcpSettings.TcpProxyList
				.Add(new TcpProxySetting(IPAddress.Loopback, 1, localPort));
		}

		private static uint FreePort()
		{
			var listener = new TcpListener(IPAddress.Any, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return (uint)port;
		}

		private static bool IsFree(uint port)
		{
			try
			{
				var listener = new TcpListener(IPAddress.Any, (int)port);
				listener.Start();
				listener.Stop();
				return true;
			}
			catch (SocketException)
			{
				return false;
			}
		}
	}
}
