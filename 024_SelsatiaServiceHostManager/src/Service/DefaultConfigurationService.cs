/*
 * When StartStandardService is set, starts one configuration service at container start-up. It
 * runs on the fixed DefaultConfigurationServicePort with the database name
 * "service.configuration", so its file is service.configuration.db under the database root. The
 * wrapper is not kept, so nothing in this class removes that service.
 */
using System;
using Autofac;

namespace Selsatia.Service.HostManager.Service
{
	public class DefaultConfigurationService : IDefaultConfigurationService, IStartable
	{
		private readonly Func<string, int, IConfigurationServiceWrapper> configurationService;
		private readonly IServiceManagerConfiguration serviceManagerConfiguration;

		public DefaultConfigurationService(Func<string, int, IConfigurationServiceWrapper> configurationService, IServiceManagerConfiguration serviceManagerConfiguration)
		{
			this.configurationService = configurationService;
			this.serviceManagerConfiguration = serviceManagerConfiguration;
		}

		public void Start()
		{
			if (this.serviceManagerConfiguration.StartStandardService)
			{
				this.configurationService("service.configuration", this.serviceManagerConfiguration.DefaultConfigurationServicePort).Start();
			}
		}
	}
}
