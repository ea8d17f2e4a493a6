/*
 * An Autofac module that wires the configuration service client into a container. Load adds the
 * Prism module and then every service, repository, cache, parser and event type behind its
 * interface. Registrations without SingleInstance give a new object on each resolve, so only the
 * types marked SingleInstance keep state that is shared across the client. Where one
 * SingleInstance type is exposed as several interfaces, all of them resolve to the same object, as
 * with the object cache and the association collection repository.
 */
using System.Collections.Generic;
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient.Associations;
using Selsatia.Sollemex.ConfigurationServiceClient.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.ProjectMetadata;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.ServiceEventHandling;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
using Selsatia.Sollemex.ConfigurationServiceClient.ProjectMetadata;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository.BatchItems;
using Selsatia.Sollemex.ConfigurationServiceClient.ServiceEventHandling;
using Selsatia.Sollemex.ConfigurationServiceClient.Service;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Service.RestDataModel;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Model;
using System.Net;
using Selsatia.Sollemex.NotTranslatedResources;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient
{
    public class ConfigurationServiceClientModuleRegistry : Module
    {
        /// <summary>
        /// Runs when this module is registered on a ContainerBuilder. The module comes first, then
        /// the types it and the rest of the client depend on.
        /// </summary>
        protected override void Load(ContainerBuilder builder)
        {
            RegisterModule(builder);
            RegisterTypes(builder);
        }

        private void RegisterModule(ContainerBuilder builder)
        {
            builder.RegisterType<ConfigurationServiceClientModule>()
                .SingleInstance();
        }

        private void RegisterTypes(ContainerBuilder containerBuilder)
        {
            // Each resolve builds a new empty dictionary, so no association collections are shared
            // between consumers through this registration.
            containerBuilder
                .Register(
                    c =>
                        new Dictionary<string, IAssociationModelCollection>())
                .As<IDictionary<string, IAssociationModelCollection>>();

            // Registered as its own concrete type here, so this singleton serves only direct
            // ServiceEventManager requests; IServiceEventManager comes from the lambda
            // registration below.
            containerBuilder.
                RegisterType<ServiceEventManager>().SingleInstance();
            
            // As IStartable, Autofac calls Start on this singleton when the container is built.
            // Code that asks for IProjectRegistration gets that same started instance.
            containerBuilder.RegisterType<ProjectRegistration>()
                .As<IStartable>()
                .As<IProjectRegistration>()
                .SingleInstance();

            // Each consumer gets its own socket wrapper, and the factory is also per dependency.
            containerBuilder.RegisterType<WebSocketWrapper>().As<IWebSocket>();
            containerBuilder.RegisterType<WebSocketFactory>().As<IWebSocketFactory>();

            // Built by hand so the object cache arrives as a Lazy: ObjectCache is resolved only
            // when the manager first reads Value, not when the manager is created.
            containerBuilder
                .Register(
                    c =>
                        new ServiceEventManager(c.Resolve<IServiceEventClient>(), c.Resolve<System.Lazy<IObjectCache>>(), c.Resolve<IServiceChangeEventFactory>()))
                .As<IServiceEventManager>()
                .SingleInstance();

            containerBuilder.RegisterType<ServiceObjectRegistrationBuffering>()
                .As<IServiceObjectRegistrationBuffering>();

            containerBuilder.RegisterType<SyncronizedModelCollection>()
                .As<ISynchronizedCollection<IServiceObject>>();

            containerBuilder.RegisterType<DataModelHierarchy>()
                .As<IDataModelHierarchy>().SingleInstance();

            // One provider is shared, but it is registered only as
            // ICurrentSelectedServiceProvider. IServiceConnector still resolves to
            // ServiceConnector below, which is what the provider wraps.
            containerBuilder.RegisterType<CurrentSelectedServiceProvider>()
                .As<ICurrentSelectedServiceProvider>().SingleInstance();

            containerBuilder.RegisterType<EntityHandler>().As<IEntityHandler>().SingleInstance();

            containerBuilder.RegisterType<ServiceObjectRegistration>()
                .As<IServiceObjectRegistration>()
                .SingleInstance();

            containerBuilder.RegisterType<AssociationLinkCollectionFactory>()
                .As<IAssociationLinkCollectionFactory>()
                .SingleInstance();

            containerBuilder.RegisterType<AssociationLinkParser>()
                .As<IAssociationLinkParser>();

            containerBuilder.RegisterType<AssociationLinkSorted>()
                .As<IAssociationLink>();

            containerBuilder.RegisterType<ServiceEventManagerCreator>().SingleInstance();
            containerBuilder.RegisterType<ServiceEventClient>()
                .As<IServiceEventClient>()
                .SingleInstance();

            containerBuilder.RegisterType<ServiceEventHandling.WebClient>()
                .As<IWebClient>();

            containerBuilder.RegisterType<RestDataModelInstance>()
                .As<IRestDataModel>().SingleInstance();

            // Both event creators are registered only as their concrete types, so they are reached
            // by asking for the class itself.
            containerBuilder.RegisterType<ServiceChangeAddAssociationEventCreator>();

            containerBuilder.RegisterType<ServiceChangeDeleteAssociationEvent.ServiceChangeDeleteAssociationEventCreator>();
                
            containerBuilder.RegisterType<ServiceChangeEventFactory>()
                .As<IServiceChangeEventFactory>()
                .SingleInstance();

            // One repository instance answers both the generic and the plain association
            // collection interfaces.
            containerBuilder
                .RegisterType<FullLoadedGenericCollectionRepository>()
                .SingleInstance()
                .As<IGenericAssociationCollectionRepository>()
                .As<IAssociationCollectionRepository>();
           
            // The cache and its facade are the same object, so entries written through one are
            // seen through the other.
            containerBuilder.RegisterType<ObjectCache>().As<IObjectCache>().As<IObjectCacheFacade>()
                .SingleInstance();

            // ExternallyOwned means the container never disposes these repositories, so whoever
            // resolves one must dispose it.
            containerBuilder.RegisterType<Repository.Repository>().As<IRepository>()
                .ExternallyOwned();
            containerBuilder.RegisterType<BatchFactory>().As<IBatchFactory>();

            containerBuilder.RegisterType<RepositoryWithCurrentCreatedItemsDecorator>()
                .As<IRepositoryWithNewItems>();

            containerBuilder.RegisterType<GenericAssociationDuplicateOperation>()
                .As<IGenericAssociationDuplicateOperation>();
            
            containerBuilder.RegisterType<ParserRegistration>().As<IParserRegistration>().SingleInstance();
            containerBuilder.RegisterType<AssociationModelCollection>().As<IAssociationModelCollection>();

            // The nested deferred-eventing type is shared, so every holder of
            // IDeferredEventContainer sees the same deferred events.
            containerBuilder.RegisterType<EntityHandler.DeferredChangeEventing>()
                .As<IDeferredEventContainer>().SingleInstance();

            containerBuilder.RegisterType<Credentials>().As<ICredentials>();

            containerBuilder.RegisterType<ModelCollectionRepository>()
                .As<IModelCollectionRepository>()
                .SingleInstance();
            
            containerBuilder.RegisterType<TemplateFileFetcher>()
                .As<ITemplateFetcher>().SingleInstance();

            containerBuilder.RegisterType<ModelRepository>()
                .As<IModelRepository>().SingleInstance();

            // UsingConstructor with no types makes Autofac pick the parameterless constructor. The
            // parsed data-model XML that the instance holds is therefore built once and shared.
            containerBuilder.RegisterType<DataModel>()
                .As<IDataModel>()
                .UsingConstructor().SingleInstance();

            containerBuilder.RegisterType<TemplateAdjustmentService>()
                .As<ITemplateAdjustmentService>();

            containerBuilder.RegisterType<RepositoryWithInstantProjectIdPatching>()
                .As<IRepositoryWithInstantProjectIdPatching>();
            containerBuilder.RegisterType<AssociationLinkBatchItemFactory>()
                .As<IAssociationLinkBatchItemFactory>();

            containerBuilder.RegisterType<BidirectionalAssociationMember>()
                .As<IBidirectionalAssociationMember>();

            // Open generic: each IOrderingCalculator<T> that is requested is closed to
            // OrderingCalculator<T> for that same T.
            containerBuilder.RegisterGeneric(typeof (OrderingCalculator<>)).
                As(typeof (IOrderingCalculator<>));
            
            // Per dependency, so every connector has its own BaseUri. Code that sets one
            // connector's base does not affect another's.
            containerBuilder.RegisterType<ServiceConnector>().As<IServiceConnector>();
            containerBuilder.RegisterType<ServiceConnector.RequestCancellationToken>().As<IRequestCancellationToken>();

            containerBuilder.RegisterType<MetadataConfigurationServiceManager>()
                .As<IMetadataConfigurationServiceManager>().SingleInstance();

        }
    }
}
