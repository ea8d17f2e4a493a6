/*
 * Builds the HTTP entry point of the configuration service: the public method trims both base
 * URLs, fills a routing table resolved from the Autofac container with route-to-handler pairs, and
 * wraps that table in a controller and a SimpleListener. Every dependency except the changes-event
 * handler and its trigger parts comes from the container passed in, so the container must be fully
 * registered before the listener is created.
 */
using System;
using Selsatia.Service.Configuration.DataObject.Factory;
using Selsatia.Service.Configuration.Event.Extended;
using Selsatia.Service.Configuration.Event.Args;
using Selsatia.Service.Configuration.Handler;
using Selsatia.Service.Configuration.Handler.ChangesEvent;
using Selsatia.Service.Configuration.Handler.ChangesEvent.Parameter;
using Selsatia.Service.Configuration.Handler.Request;
using Selsatia.Service.Configuration.Handler.Request.Parser;
using Selsatia.Service.Configuration.Assembler.ChangeEvent;
using Selsatia.Service.Configuration.Controller;
using Selsatia.Service.Configuration.Listener;
using Selsatia.Service.Configuration.Resources;
using Selsatia.Service.Configuration.Routing;
using Selsatia.Service.Configuration.Routing.Rules;
using Selsatia.Service.Configuration.Service.ChangesEvent;
using Selsatia.Service.Configuration.Service.ChangesEvent.Trigger;
using Selsatia.Service.Configuration.Service.DataModel;
using Selsatia.Service.Configuration.Service.Import;

using Autofac;

namespace Selsatia.Service.Configuration {
	 public class GdpServiceFactory {
		 /// <summary>
		 /// Backing field for Singleton; stays null until the property is first read.
		 /// </summary>
		 private static GdpServiceFactory instance;

		 /// <summary>
		 /// Creates the factory lazily on first access and returns the same instance afterwards.
		 /// </summary>
		 public static GdpServiceFactory Singleton {
			 get {
				 if (instance == null) {
					 instance = new GdpServiceFactory();
				 }
				 return instance;
			 }
		 }

		/// <summary>
		/// Needs a container that can resolve IControllerFactory and every service and keyed
		/// handler used by CreateRoutingTable.
		/// </summary>
		public IListener CreateConfigurationListener(string absoluteBaseUrl, string relativeBaseUrl, IComponentContext ioc) {
			// TrimEnd removes every trailing slash, so "/cfg//" becomes "/cfg" and the route paths
			// built later, such as "/cfg/new", get exactly one separator.
			absoluteBaseUrl = absoluteBaseUrl.TrimEnd('/');
			relativeBaseUrl = relativeBaseUrl.TrimEnd('/');
			IRoutingTable<IHandler> routingTable = CreateRoutingTable(relativeBaseUrl, ioc);
			var controllerFactory = ioc.Resolve<IControllerFactory>();
			return new SimpleListener($"{absoluteBaseUrl}/", controllerFactory.Create(routingTable));
		}

		/// <summary>
		/// Adds twelve routes to the resolved table and returns that same table instance.
		/// </summary>
		private static IRoutingTable<IHandler> CreateRoutingTable(string relativeBaseUrl, IComponentContext ioc) {
			var routingTable = ioc.Resolve<IRoutingTable<IHandler>>();
			var eventFactory = ioc.Resolve<IEventFactory<IEventCollection>>();
			var dataModelService = ioc.Resolve<IDataModelService>();
			var eventDocumentFactory = ioc.Resolve<IChangesEventDocumentFactory>();
			var requestParserFactory = ioc.Resolve<IChangesEventRequestParserFactory>();
			// One parser is created here and handed to the changes-event handler.
			var changesEventRequestParser = requestParserFactory.Create();
			var dtoFactory = ioc.Resolve<IDtoFactory>();

			// GMT-21104: Handler for new entities
			routingTable.Add(
				new Route(
					new UrlRecursiveRule($"{relativeBaseUrl}/new"),
					new[] { HttpMethod.Get }
				),
				new TemplateFactoryHandler(ioc.Resolve<ITemplateProvider>())
			);

			// The same recursive base-URL rule is also used by the association-collection and file
			// routes; only the extra request rule, built on the data model service, differs
			// between the three.
			routingTable.Add(
				new Route(
					new UrlRecursiveRule($"{relativeBaseUrl}"),
					new[] { HttpMethod.Post, HttpMethod.Get, HttpMethod.Delete, HttpMethod.Put},
					new RulesCollection {
						new EntityCollectionRequestRule(ioc.Resolve<IDataModelService>())
					}
				),
				ioc.ResolveKeyed<IHandler>(IoC.Handlers.Data)
			);

			routingTable.Add(
				new Route(
					new UrlRecursiveRule($"{relativeBaseUrl}/associations"),
					new[] { HttpMethod.Get }
				),
				ioc.ResolveKeyed<IHandler>(IoC.Handlers.Association)
			);

			routingTable.Add(
				new Route(
					new UrlRecursiveRule($"{relativeBaseUrl}"),
					new[] { HttpMethod.Post, HttpMethod.Get , HttpMethod.Delete},
					new RulesCollection {
						new AssociationCollectionRequestRule(ioc.Resolve<IDataModelService>()) 
					}
				),
				ioc.ResolveKeyed<IHandler>(IoC.Handlers.AssociationCollection)
			);

			// Uses UrlMatchRule where the other routes on the bare base URL use UrlRecursiveRule,
			// and allows GET only.
			routingTable.Add(
				new Route(
					new UrlMatchRule($"{relativeBaseUrl}"),
					new[] { HttpMethod.Get }
				),
				ioc.ResolveKeyed<IHandler>(IoC.Handlers.RootDocument)
			);

			// Built directly instead of resolved by key; eventFactory.GetEvent() is called once
			// here, so the handler keeps the event obtained while the table is built.
			routingTable.Add(
				new Route(
					new UrlMatchRule($"{relativeBaseUrl}/changes/event"),
					new[] { HttpMethod.Post }
				),
				new ChangesEventHandler(
					eventFactory.GetEvent(),
					new TriggerCreator(
						dataModelService,
						new TriggerFactory()
					),
					dtoFactory,
					changesEventRequestParser,
					eventDocumentFactory,
					ioc.Resolve<IEventBuffer>()
				)
			);

			routingTable.Add(
				new Route(
					new UrlRecursiveRule($"{relativeBaseUrl}/datamodel"),
					new[] { HttpMethod.Get }
				),
				ioc.ResolveKeyed<IHandler>(IoC.Handlers.DataModelOperation)
			);

			routingTable.Add(
				new Route(
					new UrlMatchRule($"{relativeBaseUrl}/operations/export"),
					new[] { HttpMethod.Get }
				),
				ioc.ResolveKeyed<IHandler>(IoC.Handlers.EntityExportOperation)
			);

			// The TypedParameter makes Autofac pass the import service registered under the
			// Download key to any IEntityImportService constructor parameter of this handler.
			routingTable.Add(
				new Route(
					new UrlMatchRule($"{relativeBaseUrl}/operations/import"),
					new[] { HttpMethod.Post }
				),
                ioc.ResolveKeyed<IHandler>(IoC.Handlers.EntityImportOperation,
					new TypedParameter(typeof(IEntityImportService), ioc.ResolveKeyed<IEntityImportService>(IoC.EntityImporters.Download))
				)
			);

			routingTable.Add(
				new Route(
					new UrlMatchRule($"{relativeBaseUrl}/operations/batch"),
					new[] { HttpMethod.Post }
				),
				ioc.ResolveKeyed<IHandler>(IoC.Handlers.Batch)
			);

			// Accepts POST, GET and DELETE but not PUT, the same set as the association-collection
			// route.
			routingTable.Add(
				new Route(
					new UrlRecursiveRule($"{relativeBaseUrl}"),
					new[] { HttpMethod.Post, HttpMethod.Get , HttpMethod.Delete},
					new RulesCollection {
						new FileCollectionRequestRule(ioc.Resolve<IDataModelService>())
					}
				),
				ioc.ResolveKeyed<IHandler>(IoC.Handlers.File)
			);

			routingTable.Add(
				new Route(
					new UrlMatchRule($"{relativeBaseUrl}/test"),
					new[] { HttpMethod.Delete }
				),
				ioc.ResolveKeyed<IHandler>(IoC.Handlers.TestOperation)
			);

			routingTable.Add(
				new Route(
					new UrlMatchRule($"{relativeBaseUrl}/test/database"),
					new[] { HttpMethod.Delete }
				),
				ioc.ResolveKeyed<IHandler>(IoC.Handlers.ResetOperation)
			);

			// The table is returned to CreateConfigurationListener, which passes it to the
			// controller factory.
			return routingTable;
		}
	}
}
