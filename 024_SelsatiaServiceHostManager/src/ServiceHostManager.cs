/*
 * Static entry point that registers the host manager's types in an Autofac container and starts
 * them. RegisterTypes must run before Run, because Run builds the builder that RegisterTypes
 * stores. Building the container makes Autofac start each component registered as IStartable:
 * DefaultConfigurationService, ClientNotifier, HostManagerListener and UsageStatisticsService. The
 * built container itself is not kept.
 */
using Autofac;
using Autofac.Core;
using log4net;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Helper;
using Selsatia.Service.Configuration;
using Selsatia.Service.Configuration.Handler;
using Selsatia.Service.HostManager.Handler;
using Selsatia.Service.HostManager.Persistence;
using Selsatia.Service.HostManager.Service;
using Selsatia.Service.HostManager.UsageStatistics;

namespace Selsatia.Service.HostManager
{
	/// <summary>
	/// Verwaltet die Konfigurations-Services.
	/// Hält eine Liste aller bisher geöffneten Projekt-Services und nimmt Anfragen auf einem eigenen Endpunkt entgegen, um einen bestimmten Service zu öffnen
	/// </summary>
	public static class ServiceHostManager
	{
		/// <summary>
		/// Null until RegisterTypes assigns it.
		/// </summary>
		private static ContainerBuilder containerBuilder;

		/// <summary>
		/// Startet die Services
		/// </summary>
		public static void Run()
		{
			containerBuilder.Build();
		}

		public static void RegisterTypes(IServiceManagerConfiguration configuration)
		{
			RegisterTypes(containerBuilder = new ContainerBuilder(), configuration);
		}

		/// <summary>
		/// Components that hold shared state are SingleInstance, such as
		/// ConfigurationServiceManager with its open-project map and ClientNotifier with its client
		/// list, so every consumer sees the same object. Registrations without SingleInstance
		/// produce a new instance each time they are resolved.
		/// </summary>
		private static void RegisterTypes(ContainerBuilder builder, IServiceManagerConfiguration configuration)
		{
			builder.RegisterType<DefaultConfigurationService>().As<IDefaultConfigurationService>().As<IStartable>();
			// Consumers take a Func<string, int, IConfigurationServiceWrapper>. Autofac passes the
			// string and the int as the databaseName and port constructor arguments, resolves the
			// other parameters, and returns a new wrapper on each call.
			builder.RegisterType<ConfigurationServiceWrapper>().As<IConfigurationServiceWrapper>();
			builder.RegisterType<ClientNotifier>().As<IClientNotifier>().As<IStartable>().SingleInstance();
			builder.RegisterType<ProjectMetaDataHandler>().As<IProjectMetaDataHandler>();
			builder.RegisterType<ConfigurationServiceHandler>().As<IConfigurationServiceHandler>();
			builder.RegisterType<OldProjectsHandler>().As<IOldProjectsHandler>();
			builder.RegisterType<ProjectMetaDataService>().As<IProjectMetaDataService>().SingleInstance();
			builder.RegisterType<HostManagerListener>().As<IHostManagerListener>().As<IStartable>().SingleInstance();
			builder.RegisterType<ConfigurationServiceManager>().As<IConfigurationServiceManager>().SingleInstance();
			builder.RegisterType<EventFactory>().As<IEventFactory>().SingleInstance();
			builder.RegisterType<SyndicationFactory>().As<ISyndicationFactory>().SingleInstance();
			// Externally owned: its wrapper disposes it at removal, so this container holds no reference.
			builder.RegisterType<WindowsServiceConfigurationService>().As<IConfigurationService>().ExternallyOwned();
			// The configuration object supplied by the caller is the single instance shared by
			// every component.
			builder.RegisterInstance(configuration).As<IServiceManagerConfiguration>();
			builder.RegisterType<OldDataBaseAdapter>().As<IOldDataBaseAdapter>();
			builder.RegisterType<UsageStatisticsHandler>().As<IUsageStatisticsHandler>();
			builder.RegisterType<UsageStatisticsService>().As<IUsageStatisticsService>().As<IStartable>().SingleInstance();
			builder.RegisterType<UsageStatisticsUploadService>().As<IUsageStatisticsUploadService>();
			builder.RegisterType<StorageAccess>().As<IStorageAccess>();
			builder.RegisterType<CryptoService>().As<ICryptoService>();
			builder.RegisterType<HttpClientWrapper>().As<IHttpClientWrapper>();
		}
	}
}
