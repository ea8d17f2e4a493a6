using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Selsatia.Service.HostManager;

namespace Selsatia.Sollemex.Core.Ui.Tests
{
	/// <summary>
	/// Starts the host manager that serves the configuration services on free loopback ports, its databases in a new
	/// temporary folder, and points the program's settings at it.
	/// </summary>
	internal static class HostManagerOnThisMachine
	{
		public static ServiceManagerConfiguration Start(string folderName)
		{
			var root = Path.Combine(Path.GetTempPath(), folderName + "-" + Guid.NewGuid());
			var manager = new ServiceManagerConfiguration
			{
				DatabaseRootPath = Directory.CreateDirectory(Path.Combine(root, "Databases")).FullName,
				MetadataRootPath = Directory.CreateDirectory(Path.Combine(root, "Metadata")).FullName,
				ManagerPort = FreePort(), NotificationPort = FreePort(), DefaultConfigurationServicePort = FreePort(),
				BaseUrl = "/service/configuration", SyncMode = "Full", JournalMode = "Delete"
			};
			ServiceHostManager.RegisterTypes(manager);
			// The host manager's web socket notifier (ClientNotifier.Start) is an endless async void loop: started under xunit's
			// context, it keeps a passing test from ever ending.
			SynchronizationContext.SetSynchronizationContext(null);
			ServiceHostManager.Run();
			Universal.Properties.Settings.Default["HostManagerServiceUri"] = $"http://127.0.0.1:{manager.ManagerPort}/service/configuration/";
			return manager;
		}

		private static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
	}
}
