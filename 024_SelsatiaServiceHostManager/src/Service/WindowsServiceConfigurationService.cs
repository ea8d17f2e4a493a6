/*
 * Turns service-manager settings plus a database path and URL into a bootstrapper configuration,
 * then builds a running listener from it. The steps run in this order: load the configuration, log
 * it, build a container, initialise the database, then create and start the listener. The
 * container lives in a field, so Dispose releases the container built most recently.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Autofac;
using log4net;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Helper;
using Selsatia.Service.Configuration;
using Selsatia.Service.Configuration.Construction;
using Selsatia.Service.Configuration.Diagnostics;
using Selsatia.Service.Configuration.IoC;
using Selsatia.Service.Configuration.Listener;
using Selsatia.Service.Configuration.Rest;
using CompositeEndpoint = Selsatia.Service.Configuration.Rest.CompositeEndpoint;

namespace Selsatia.Service.HostManager.Service
{
	/// <summary>
	/// Builds a complete configuration service for one database: its own container, database setup
	/// and HTTP listener. Dispose releases the container.
	/// </summary>
	public class WindowsServiceConfigurationService : IConfigurationService, IDisposable
	{
		private readonly IServiceManagerConfiguration serviceManagerConfiguration;
		private IContainer container;

		public WindowsServiceConfigurationService(IServiceManagerConfiguration serviceManagerConfiguration)
		{
			this.serviceManagerConfiguration = serviceManagerConfiguration;
		}

		private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(WindowsServiceConfigurationService));

		/// <summary>
		/// The database bootstrapper is resolved from the new container, so the container must be
		/// built first, and the listener is created only after the database is initialised. The
		/// container is stored before initialisation, so Dispose still releases it if a later step
		/// throws.
		/// </summary>
		public IListener CreateConfigurationServiceInstance(string dbPath, string absolutUri)
		{
			var config = this.Load(dbPath, absolutUri);
			var logger = new ConfigurationLogger();
			logger.WriteToLog(config);
			// In console mode the same configuration is also printed to standard output.
			if (this.serviceManagerConfiguration.IsConsoleApplication)
			{
				logger.WriteTo(config, Console.Out);
			}
			var containerBuilder = new ContainerBuilder();
			new PcAutofacBootstrapper(containerBuilder, config).Initialize();
			var container = this.container = containerBuilder.Build();
			container.Resolve<IDatabaseBootstrapper>()
				.Initialize(false, true);
			IListener configurationListener = this.StartService(config, container);
			configurationListener.Start();
			Log.Debug("Service listener started...");
			return configurationListener;
		}

		public void Dispose()
		{
			this.container?.Dispose();
		}

		/// <summary>
		/// The listener uses the absolute URL passed in for this instance and the relative BaseUrl
		/// taken from the service-manager settings.
		/// </summary>
		private IListener StartService(IIocBootstrapperConfiguration config, IContainer container)
		{
			return new ServiceFactory().CreateConfigurationListener(config.ConfigurationServiceAbsoluteUrl,
				config.ConfigurationServiceRelativeUrl, container);
		}

		/// <summary>
		/// Storage and HTTP settings are copied directly from the service-manager configuration.
		/// Only the database path and the absolute URL differ from one instance to the next.
		/// </summary>
		public IIocBootstrapperConfiguration Load(string dbPath, string absolutUri)
		{
			return new IocBootstrapperConfiguration
			{
				ConfigurationServiceRelativeUrl = this.serviceManagerConfiguration.BaseUrl,
				ConfigurationServiceAbsoluteUrl = absolutUri,
				SendHttpChunked = this.serviceManagerConfiguration.SendHttpChunked,
				SyncMode = this.serviceManagerConfiguration.SyncMode,
				JournalMode = this.serviceManagerConfiguration.JournalMode,
				XmlSchemaValidation = this.serviceManagerConfiguration.XmlSchemaValidation,
				DatabaseFilePath = dbPath
			};
		}
	}
}
