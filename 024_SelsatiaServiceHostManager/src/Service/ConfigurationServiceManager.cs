/*
 * Hands out one running configuration service per entity id, each on its own loopback port, and
 * records them in openProjects so repeated requests reuse the same port. Services are built
 * through the injected factory, started, and later removed by RemoveService.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace Selsatia.Service.HostManager.Service
{
	public class ConfigurationServiceManager : IConfigurationServiceManager
	{
		private readonly IDictionary<string, IConfigurationServiceWrapper> openProjects =
			new Dictionary<string, IConfigurationServiceWrapper>();

		private readonly System.Func<string, int, IConfigurationServiceWrapper> configurationServiceWrapper;

		public ConfigurationServiceManager(System.Func<string, int, IConfigurationServiceWrapper> configurationServiceWrapper)
		{
			this.configurationServiceWrapper = configurationServiceWrapper;
		}

		/// <summary>
		/// A known id returns its stored port without starting anything. A new id gets a free port,
		/// a started wrapper and an entry in the map.
		/// </summary>
		public int GetOrCreateService(string entityId)
		{
			if (this.openProjects.ContainsKey(entityId))
			{
				return this.openProjects[entityId].Port;
			}

			var port = this.GetFreeTcpPort();
			var configurationServiceWrapper = this.configurationServiceWrapper(entityId, port);
			configurationServiceWrapper.Start();
			this.openProjects.Add(entityId, configurationServiceWrapper);
			return port;
		}

		public void RemoveService(string projectId)
		{
			// For an id with no open service, a temporary wrapper with port 0 is created only so
			// that Remove can delete that id's database file.
			if (!this.openProjects.ContainsKey(projectId))
			{
				this.configurationServiceWrapper(projectId, 0)
					.Remove();
				return;
			}

			this.openProjects[projectId].Remove();
			this.openProjects.Remove(projectId);
		}

		private int GetFreeTcpPort()
		{
			// Binding to port 0 lets the operating system choose an unused port. The listener is
			// stopped at once and only the port number is kept.
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}
	}
}
