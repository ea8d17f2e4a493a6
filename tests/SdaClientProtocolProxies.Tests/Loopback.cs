using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using LibSdaClient;
using log4net;
using SdaClientProtocolProxies.Settings;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SdaClientProtocolProxies.Tests
{
	/// <summary>A connection through the relay stand-in, whose connector is this machine.</summary>
	internal static class Loopback
	{
		static Loopback()
		{
			GlobalSettings.Logger = LogManager.GetLogger("tests");
			ServiceIdSettings.SettingsDirectory = Path.Combine(Path.GetTempPath(), "sda-tests-" + Guid.NewGuid().ToString("N"));
			var client = new SdaClient("<SdaClient><Service Id=\"TESTSERVICE1\" DisplayName=\"Test\"/></SdaClient>");
			Assert.Equal(SdaClient.ConnectResult.Success, client.Connect("TESTSERVICE1", 1000));
			Connection = new ActiveConnection(client);
		}

		public static ActiveConnection Connection { get; }

		public static UdpClient Udp()
		{
			return new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)) { Client = { ReceiveTimeout = 5000 } };
		}

		public static int FreeTcpPort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
	}

	internal class Notifications : IConnectionNotifications
	{
		public readonly List<string> Opened = new List<string>();

		public void AddOpenedConnection(string id, string type, string details)
		{
			lock (Opened)
			{
				Opened.Add(type + " " + details);
			}
		}

		public void RemoveOpenedProxy(string id)
		{
		}
	}
}
