/*
 * Wires the services for commissioning, zones, trades, components, slot definitions, parameters
 * and structure grouping into an Autofac ContainerBuilder. Each static loader only adds
 * registrations, so nothing is constructed until the container is built and a service is resolved.
 * A registration without SingleInstance uses Autofac's default of a new instance per resolve, so
 * only the registrations marked SingleInstance give one shared object to all consumers. Several
 * parsers are registered under the same IEntityParser service, each tagged with ParserMetaData
 * entries for Category and Model, so a consumer can choose among them by metadata instead of by
 * concrete type.
 */
namespace Selsatia.Sollemex.Core
{
    using System.Net.Http;
    using Autofac;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.AssociationModels;
    using Selsatia.Sollemex.Core.Buildings;
    using Selsatia.Sollemex.Core.Commissioning;
    using Selsatia.Sollemex.Core.Components;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.AssociationModels;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
    using Selsatia.Sollemex.Core.Contracts.Parameter;
    using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
    using Selsatia.Sollemex.Core.Device;
    using Selsatia.Sollemex.Core.Interfaces;
    using Selsatia.Sollemex.Core.Parameter;
    using Selsatia.Sollemex.Core.Project;
    using Selsatia.Sollemex.Core.SlotDefinitions;
    using Selsatia.Sollemex.Core.Trades;
    using Selsatia.Sollemex.Universal.Http;
    using Selsatia.Sollemex.Universal.Interfaces;
    using GoDevice = Selsatia.Sollemex.Modules.SelsatiaDevice;
    using log4net;
    using IDeviceViewModel = Selsatia.Sollemex.Core.Contracts.Device.ViewModel.IDeviceViewModel;
    using StructureItemGrouping = Selsatia.Sollemex.Core.Buildings.StructureItemGrouping;
    using IDownloadOperation = Selsatia.Sollemex.Core.Contracts.Commissioning.IDownloadOperation;

    public partial class CoreModuleRegistry : Module
    {
        private static void LoadCommissioningStuff(ContainerBuilder builder)
        {
            // Registered as a singleton, so every consumer shares one commissioning button view
            // model for the life of the container.
            builder.RegisterType<OpenedProjectCommissioningButtonViewModel>().As<IOpenedProjectCommissioningButtonViewModel>().SingleInstance();
            // The lambda runs on each resolve of HttpMessageHandler and builds a fresh
            // WebRequestHandler. Its Credentials come from whatever ICredentials the container
            // supplies, and resolution throws if no ICredentials is registered.
            builder.Register(c => new WebRequestHandler
            {
                Credentials = c.Resolve<System.Net.ICredentials>(),
            }).As<HttpMessageHandler>();
            builder.RegisterType<HttpClientAsyncWrapper>().As<IHttpClientAsync>();
            // With the per-resolve lifetime, each consumer gets its own download operation and its
            // own export container.
            builder.RegisterType<DownloadOperation>().As<IDownloadOperation>();
            builder.RegisterType<DownloadExportContainer>().As<IDownloadExportContainer>();
            builder.RegisterType<Device.DeviceViewModelCreator>().As<IViewModelCreator<IPhysicalDeviceModel, IDeviceViewModel>>();
            builder.RegisterType<AutoBackupParameterService>().As<IAutoBackupParameterService>();
            // This is an open generic registration. A request for IViewModelCollectionFactory<A,
            // B> with any type arguments yields ViewModelCollectionFactory<A, B>, closed over the
            // same arguments.
            builder.RegisterGeneric(typeof(ViewModelCollectionFactory<,>)).As(typeof(IViewModelCollectionFactory<,>));
        }

        private static void LoadZoneTypes(ContainerBuilder builder)
        {
            // Each WithMetadata call sets one ParserMetaData property. Together the two calls tag
            // this parser with Category Zone and Model ZoneModel.
            builder.RegisterType<ZoneModelParser>().As<ConfigurationServiceClient.Contracts.IEntityParser>().WithMetadata<ConfigurationServiceClient.Contracts.ParserMetaData>(m =>
            {
                m.For(s => s.Category, Universal.Types.EntityType.Zone);
            }).WithMetadata<ConfigurationServiceClient.Contracts.ParserMetaData>(m =>
            {
                m.For(s => s.Model, typeof(ZoneModel));
            });

            builder.RegisterType<ZoneService>().As<IZoneService>();
        }

        private static void LoadTradeTypes(ContainerBuilder builder)
        {
            // ITradeModel and IServiceObject both resolve to TradeModel. With the default
            // lifetime, each resolve creates a separate object, and the two interfaces do not
            // share one instance.
            builder.RegisterType<TradeModel>()
                .As<ITradeModel>()
                .As<ConfigurationServiceClient.Contracts.IServiceObject>();

            // This parser is tagged with Category Zone, the same category as the zone parser, and
            // with Model TradeModel. Only the Model entry differs between the two registrations.
            builder.RegisterType<TradeModelParser>()
                .As<ConfigurationServiceClient.Contracts.IEntityParser>()
                .WithMetadata<ConfigurationServiceClient.Contracts.ParserMetaData>(m =>
                {
                    m.For(s => s.Category, Universal.Types.EntityType.Zone);
                })
                .WithMetadata<ConfigurationServiceClient.Contracts.ParserMetaData>(m =>
                {
                    m.For(s => s.Model, typeof(TradeModel));
                });
        }

        private static void LoadComponentTypes(ContainerBuilder builder)
        {
            builder.RegisterType<AlarmComponentService>().As<IAlarmComponentService>();

            builder.RegisterType<ComponentModelFactory>().As<IComponentModelFactory>();
            builder.RegisterType<ComponentChannelModelFactory>().As<GoDevice.Contracts.IChannelModelFactory>();
            // Registered as a singleton, so all consumers of IComponentService share one instance
            // and any state it keeps.
            builder.RegisterType<ComponentService>().As<IComponentService>().SingleInstance();

            // register component provider
            builder.RegisterType<ComponentProvider>().As<IComponentProvider>();

            // register component parsers
            builder.RegisterAssociationCapableParser<ComponentModelParser>(Universal.Types.EntityType.Component, typeof(ComponentModel), typeof(ComponentAssociationModel));
            // This goes through the same association-capable helper as components, with the
            // sub components' own category (their collection's entity type) and both the model and association model types.
            builder.RegisterAssociationCapableParser<SubComponentModelParser>(Universal.Types.EntityType.GenericSubComponent, typeof(SubComponentModel), typeof(SubComponentAssociationModel));

            // This parser is registered directly rather than through the association-capable
            // helper. It gets Category ChannelRef and Model ChannelRefModel, and it has no
            // association model type.
            builder.RegisterType<ChannelRefModelParser>().As<ConfigurationServiceClient.Contracts.IEntityParser>().WithMetadata<ConfigurationServiceClient.Contracts.ParserMetaData>(m =>
            {
                m.For(s => s.Category, Universal.Types.EntityType.ChannelRef);
            }).WithMetadata<ConfigurationServiceClient.Contracts.ParserMetaData>(m =>
            {
                m.For(s => s.Model, typeof(ChannelRefModel));
            });

            builder.RegisterType<SlotDefinitionsModelParser>().As<ISlotDefinitionsModelParser>();
            // The component, sub component and channel ref models are registered per resolve, so
            // each resolve produces a new, independent model object.
            builder.RegisterType<ComponentModel>().As<IComponentModel>();
            builder.RegisterType<SubComponentModel>().As<ISubComponentModel>();
            builder.RegisterType<ChannelRefModel>().As<IChannelRefModel>();
            builder.RegisterType<ChannelRefModelFactory>().As<IChannelRefModelFactory>();
            builder.RegisterType<ChannelRefService>().As<IChannelRefService>();

            // Register DCS channel provider
            builder.RegisterType<DcsChannelProvider>().As<IDcsChannelProvider>();

            // The slot definition, slot and slot channel models are also created fresh on each
            // resolve.
            builder.RegisterType<SlotDefinitionsModel>().As<ISlotDefinitionsModel>();
            builder.RegisterType<SlotModel>().As<ISlotModel>();
            builder.RegisterType<SlotChannelModel>().As<ISlotChannelModel>();
            builder.RegisterType<SlotDefinitionsFactory>().As<ISlotDefinitionsFactory>();
            builder.RegisterType<SlotParameterFactory>().As<ISlotParameterFactory>();
            builder.RegisterType<ParameterService>().As<IParameterService>();
            builder.RegisterType<ParameterDependencyService>().As<IParameterDependencyService>();
            builder.RegisterType<ParameterGroupingService>().As<IParameterGroupingService>();

            builder.RegisterType<ComponentContentRestrictionService>().As<IComponentContentRestrictionService>();
            // Registered as a singleton, so every consumer sees the same used-channel-ref
            // collection. ConnectionChannelsCollection on the next line is instead created anew on
            // each resolve.
            builder.RegisterType<UsedChannelRefCollection>().As<IUsedChannelRefCollection>().SingleInstance();
            builder.RegisterType<ConnectionChannelsCollection>().As<IConnectionChannelsCollection>();

            builder.RegisterType<GroupMembershipItemFactory>().As<IGroupMembershipItemFactory>();
            // The nested resolver is registered under its own nested interface, so the container
            // resolves the factory and its resolver as separate services.
            builder.RegisterType<GroupMembershipItemFactory.AssociationResolver>().As<GroupMembershipItemFactory.IAssociationResolver>();

            // register component grouping
            builder.RegisterType<ComponentGroupingService>().As<IComponentGroupingService>();

            // One Sender instance serves every consumer of IAttachIsSelectedEmitter. Each resolve
            // of IAttachIsSelectedReceiver, by contrast, creates a new Receiver.
            builder.RegisterType<StructureItemGrouping.Sender>().As<IAttachIsSelectedEmitter>().SingleInstance();
            builder.RegisterType<StructureItemGrouping.Receiver>().As<IAttachIsSelectedReceiver>();
        }
    }
}
