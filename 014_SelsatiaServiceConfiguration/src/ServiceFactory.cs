/*
 * Builds the configuration HTTP listener and its routing table from an Autofac container.
 * CreateConfigurationListener normalises the base URLs and creates one event pre-processor filter.
 * It then fills a routing table that maps URL rules and HTTP methods to handlers, hands the table
 * to a controller from the container, and wraps that controller in a SimpleListener. Most handlers
 * are resolved from the container by key. A few are built here because they need values assembled
 * in this class, such as the shared pre-processor filter.
 */
using System;
using Autofac;
using Selsatia.Service.Configuration.Assembler.ChangeEvent;
using Selsatia.Service.Configuration.Controller;
using Selsatia.Service.Configuration.Data.DataContext.Pool;
using Selsatia.Service.Configuration.Data.Key;
using Selsatia.Service.Configuration.DataObject.Factory;
using Selsatia.Service.Configuration.Event.Args;
using Selsatia.Service.Configuration.Event.Extended;
using Selsatia.Service.Configuration.Event.Filter;
using Selsatia.Service.Configuration.Filter;
using Selsatia.Service.Configuration.Handler;
using Selsatia.Service.Configuration.Handler.ChangesEvent;
using Selsatia.Service.Configuration.Handler.ChangesEvent.Parameter;
using Selsatia.Service.Configuration.Handler.Request;
using Selsatia.Service.Configuration.Handler.Request.Parser;
using Selsatia.Service.Configuration.Handler.UndoRedo;
using Selsatia.Service.Configuration.IoC;
using Selsatia.Service.Configuration.Listener;
using Selsatia.Service.Configuration.Resources;
using Selsatia.Service.Configuration.Routing;
using Selsatia.Service.Configuration.Routing.Rules;
using Selsatia.Service.Configuration.Service.ChangesEvent;
using Selsatia.Service.Configuration.Service.ChangesEvent.Trigger;
using Selsatia.Service.Configuration.Service.DataModel;
using Selsatia.Service.Configuration.Service.Import;

namespace Selsatia.Service.Configuration
{
    public class ServiceFactory
    {
        /// <summary>
        /// Created on the first access to Singleton and reused afterwards.
        /// </summary>
        private static ServiceFactory instance;
        public static ServiceFactory Singleton
        {
            get
            {
                if (instance == null)
                {
                    instance = new ServiceFactory();
                }

                return instance;
            }
        }

        /// <summary>
        /// Trailing slashes are stripped so route paths can be joined as base + "/name" without
        /// doubled slashes. The listener prefix gets exactly one slash back; for example, "/cfg//"
        /// becomes "/cfg" and the prefix becomes "/cfg/".
        /// </summary>
        public IListener CreateConfigurationListener(String absoluteBaseUrl, String relativeBaseUrl, IComponentContext ioc)
        {
            absoluteBaseUrl = absoluteBaseUrl.TrimEnd('/');
            relativeBaseUrl = relativeBaseUrl.TrimEnd('/');

            // One filter instance is created per listener and passed to both the undo-redo handler
            // and the batch handler, so they share it.
            IFilter<IEventCollection> eventPreProcessorFilter = CreateEventPreProcessor();
            IRoutingTable<IHandler> routingTable = CreateRoutingTable(relativeBaseUrl, eventPreProcessorFilter, ioc);
            IControllerFactory controllerFactory = ioc.Resolve<IControllerFactory>();

            return new SimpleListener($"{absoluteBaseUrl}/", controllerFactory.Create(routingTable));
        }

        /// <summary>
        /// Returns a new filter on each call: an EventCollectionFilter wrapping a filter chain that
        /// CollectionResetFilterChainFactory builds with the argument 50.
        /// </summary>
        public IFilter<IEventCollection> CreateEventPreProcessor()
        {
            IFilterChainFactory<System.Collections.Generic.IEnumerable<ResourceChangedEventArgs>> collectionResetFilterChainFactory = new CollectionResetFilterChainFactory();

            IFilter<IEventCollection> eventCollectionFilter = new EventCollectionFilter(collectionResetFilterChainFactory.Create(50));
            return eventCollectionFilter;
        }

        /// <summary>
        /// Resolves the routing table from the container, adds the routes to it in order and
        /// returns that same instance. Dependencies for the handlers built directly here are
        /// resolved once, up front.
        /// </summary>
        private static IRoutingTable<IHandler> CreateRoutingTable(String relativeBaseUrl, IFilter<IEventCollection> eventPreProcessorFilter, IComponentContext ioc)
        {
            IRoutingTable<IHandler> routingTable = ioc.Resolve<IRoutingTable<IHandler>>();

            IDataContextPool dataContextPool = ioc.Resolve<IDataContextPool>();
            IEventFactory<IEventCollection> eventFactory = ioc.Resolve<IEventFactory<IEventCollection>>();
            IDataModelService dataModelService = ioc.Resolve<IDataModelService>();
            IChangesEventDocumentFactory changesEventDocumentFactory = ioc.Resolve<IChangesEventDocumentFactory>();
            IRequestParser changesEventRequestParser = ioc.Resolve<IChangesEventRequestParserFactory>().Create();
            IDtoFactory dtoFactory = ioc.Resolve<IDtoFactory>();

            // GET route below /new. Its handler is constructed here with the template provider
            // from the container.
            routingTable.Add(new Route(new UrlRecursiveRule($"{relativeBaseUrl}/new"), new[] {HttpMethod.Get}),
                                     new TemplateFactoryHandler(ioc.Resolve<ITemplateProvider>()));

            // The data, association-collection and file routes all register on this same base path
            // with UrlRecursiveRule. They differ only in their method lists and in the extra
            // request rule each one carries.
            String symlinksRoot = relativeBaseUrl;

            // The data route is the only one of the three that also accepts PUT. Its rule resolves
            // IDataModelService again, separately from the instance resolved above.
            routingTable.Add(new Route(new UrlRecursiveRule(symlinksRoot), new[] { HttpMethod.Post, HttpMethod.Get, HttpMethod.Delete, HttpMethod.Put }, new RulesCollection { new EntityCollectionRequestRule(ioc.Resolve<IDataModelService>()) }),
                             ioc.ResolveKeyed<IHandler>(Handlers.Data));

            routingTable.Add(new Route(new UrlRecursiveRule(symlinksRoot + "/associations"), new[] {HttpMethod.Get}),
                                         ioc.ResolveKeyed<IHandler>(Handlers.Association));

            routingTable.Add(new Route(new UrlRecursiveRule(symlinksRoot), new[] { HttpMethod.Post, HttpMethod.Get, HttpMethod.Delete }, new RulesCollection { new AssociationCollectionRequestRule(ioc.Resolve<IDataModelService>()) }),
                                                             ioc.ResolveKeyed<IHandler>(Handlers.AssociationCollection));

            routingTable.Add(new Route(new UrlMatchRule(relativeBaseUrl), new[] { HttpMethod.Get }),
                                     ioc.ResolveKeyed<IHandler>(Handlers.RootDocument));

            // The changes-event handler is built here. It gets the event returned once by
            // eventFactory.GetEvent() at setup time, a TriggerCreator over the data model service,
            // and the event buffer from the container.
            routingTable.Add(new Route(new UrlMatchRule($"{relativeBaseUrl}/changes/event"), new[] { HttpMethod.Post }),
                                     new ChangesEventHandler(eventFactory.GetEvent(),
                                                             new TriggerCreator(dataModelService, new TriggerFactory()),
                                                             dtoFactory,
                                                             changesEventRequestParser,
                                                             changesEventDocumentFactory,
                                                             ioc.Resolve<IEventBuffer>()));

            routingTable.Add(new Route(new UrlMatchRule($"{relativeBaseUrl}/operations/move"), new[] { HttpMethod.Post }),
                                     ioc.ResolveKeyed<IHandler>(Handlers.Move));

            // The undo-redo handler receives the shared pre-processor filter and the data context
            // pool directly.
            routingTable.Add(new Route(new UrlRecursiveRule($"{relativeBaseUrl}/operations/undostack"), new[] { HttpMethod.Post }),
                                     new UndoRedoHandler(dataContextPool, eventFactory, eventPreProcessorFilter, dtoFactory, ioc.Resolve<IEntityKeyFactory>()));

            routingTable.Add(new Route(new UrlMatchRule($"{relativeBaseUrl}/operations/export"), new[] { HttpMethod.Get, HttpMethod.Post }),
                                     ioc.ResolveKeyed<IHandler>(Handlers.EntityExportOperation));

            // The import handler is resolved with the importer keyed as Download, which a
            // TypedParameter supplies as its IEntityImportService argument.
            routingTable.Add(new Route(new UrlMatchRule($"{relativeBaseUrl}/operations/import"), new[] { HttpMethod.Post }),
                                     ioc.ResolveKeyed<IHandler>(Handlers.EntityImportOperation, new TypedParameter(typeof(IEntityImportService), ioc.ResolveKeyed<IEntityImportService>(EntityImporters.Download))));

            // The batch handler receives the same pre-processor filter as the undo-redo handler,
            // through a TypedParameter.
            routingTable.Add(new Route(new UrlMatchRule($"{relativeBaseUrl}/operations/batch"), new[] { HttpMethod.Post }),
                                     ioc.ResolveKeyed<IHandler>(Handlers.Batch, new TypedParameter(typeof(IFilter<IEventCollection>), eventPreProcessorFilter)));

            routingTable.Add(new Route(new UrlMatchRule($"{relativeBaseUrl}/operations/clearundostack"), new[] {HttpMethod.Post}),
                                     ioc.ResolveKeyed<IHandler>(Handlers.ClearUndoStack));

            routingTable.Add(new Route(new UrlRecursiveRule(symlinksRoot), new[] { HttpMethod.Post, HttpMethod.Get, HttpMethod.Delete }, new RulesCollection { new FileCollectionRequestRule(ioc.Resolve<IDataModelService>()) }),
                                    ioc.ResolveKeyed<IHandler>(Handlers.File));

            routingTable.Add(new Route(new UrlMatchRule($"{relativeBaseUrl}/collectioninfo"), new[] { HttpMethod.Get }),
                                               ioc.ResolveKeyed<IHandler>(Handlers.CollectionInfo));

            // Two DELETE routes under /test, one for /test itself and one for /test/database, map
            // to the test handler and the reset handler.
            routingTable.Add(new Route(new UrlMatchRule($"{relativeBaseUrl}/test"), new[] { HttpMethod.Delete }),
                                               ioc.ResolveKeyed<IHandler>(Handlers.TestOperation));

            routingTable.Add(new Route(new UrlMatchRule($"{relativeBaseUrl}/test/database"), new[] { HttpMethod.Delete }),
                                               ioc.ResolveKeyed<IHandler>(Handlers.ResetOperation));

            // The filled table is returned, and CreateConfigurationListener passes it to the
            // controller factory.
            return routingTable;
        }
    }
}
