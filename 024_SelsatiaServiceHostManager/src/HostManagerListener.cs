/*
 * Exposes the host manager's own HTTP endpoint on the loopback address and sends requests under
 * /service/configuration to the injected handlers. Start builds a routing table that maps URL
 * rules and HTTP methods to four handlers. It wraps that table in a Controller, wraps the
 * controller in a SimpleListener and starts the listener. The port comes from ManagerPort in the
 * configuration.
 */
using System;
using Autofac;
using log4net;
using Selsatia.BaseSystem.Helper;
using Selsatia.Service.Configuration.Controller;
using Selsatia.Service.Configuration.Handler;
using Selsatia.Service.Configuration.Handler.Request;
using Selsatia.Service.Configuration.Handler.Request.Parser;
using Selsatia.Service.Configuration.Listener;
using Selsatia.Service.Configuration.Routing;
using Selsatia.Service.Configuration.Routing.Router;
using Selsatia.Service.Configuration.Routing.Rules;
using Selsatia.Service.HostManager.Handler;
using Selsatia.Service.HostManager.UsageStatistics;

namespace Selsatia.Service.HostManager
{
	internal class HostManagerListener : IHostManagerListener, IStartable
	{
		private readonly IConfigurationServiceHandler configurationServiceHandler;
		private readonly IOldProjectsHandler oldProjectsHandler;
		private readonly IProjectMetaDataHandler projectMetaDataHandler;
		private readonly IServiceManagerConfiguration serviceManagerConfiguration;
		private readonly IUsageStatisticsHandler usageStatisticsHandler;

		public HostManagerListener(IConfigurationServiceHandler configurationServiceHandler,
			IProjectMetaDataHandler projectMetaDataHandler, IServiceManagerConfiguration serviceManagerConfiguration,
			IOldProjectsHandler oldProjectsHandler, IUsageStatisticsHandler usageStatisticsHandler)
		{
			this.configurationServiceHandler = configurationServiceHandler;
			this.projectMetaDataHandler = projectMetaDataHandler;
			this.serviceManagerConfiguration = serviceManagerConfiguration;
			this.oldProjectsHandler = oldProjectsHandler;
			this.usageStatisticsHandler = usageStatisticsHandler;
		}

		public void Start()
		{
			var url = $"http://127.0.0.1:{this.serviceManagerConfiguration.ManagerPort}/";
			var relativeBaseUrl = $"/service/configuration";
			this.CreateConfigurationListener(url, relativeBaseUrl)
				.Start();
		}

		private IListener CreateConfigurationListener(string absoluteBaseUrl, string relativeBaseUrl)
		{
			// Both bases are trimmed so the joins below never produce a double slash. The absolute
			// base then gets exactly one trailing slash back.
			absoluteBaseUrl = absoluteBaseUrl.TrimEnd('/');
			relativeBaseUrl = relativeBaseUrl.TrimEnd('/');

			var routingTable = this.CreateRoutingTable(relativeBaseUrl);
			// The controller is given a factory method rather than a ready invoker, so it can
			// obtain a HandlerInvoker for whatever request parser it uses.
			var controller = new Controller(new Router<IHandler>(), this.CreateHandlerInvoker, routingTable, false);
			return new SimpleListener(absoluteBaseUrl + "/", controller);
		}

		private IRoutingTable<IHandler> CreateRoutingTable(string relativeBaseUrl)
		{
			IRoutingTable<IHandler> routingTable = new RoutingTable<IHandler>();

			// The metadata route uses UrlRecursiveRule and accepts GET, POST, PUT and DELETE. Each
			// other route uses an exact UrlMatchRule and accepts one method, so a GET to the port
			// operation, for example, matches no route.
			routingTable.Add(new Route(new UrlRecursiveRule($"{relativeBaseUrl}/{UrlConstants.ProjectMetadata}"),
				new[] { HttpMethod.Get, HttpMethod.Post, HttpMethod.Put, HttpMethod.Delete }), this.projectMetaDataHandler);
			routingTable.Add(new Route(
				new UrlMatchRule($"{relativeBaseUrl}/{UrlConstants.Operation}/{UrlConstants.GetPortForProjectOperation}"),
				new[] { HttpMethod.Post }), this.configurationServiceHandler);
			routingTable.Add(new Route(
				new UrlMatchRule($"{relativeBaseUrl}/{UrlConstants.Operation}/{UrlConstants.GetAnyOldProjects}"),
				new[] { HttpMethod.Get }), this.oldProjectsHandler);
			routingTable.Add(new Route(new UrlMatchRule($"{relativeBaseUrl}/{UrlConstants.UsageStatistics}"), new[] { HttpMethod.Post }),
				this.usageStatisticsHandler);
			return routingTable;
		}

		/// <summary>
		/// Each call returns a new HandlerInvoker built around the given parser.
		/// </summary>
		private IHandlerInvoker CreateHandlerInvoker(IRequestParser parser)
			=> new HandlerInvoker(parser);
	}
}
