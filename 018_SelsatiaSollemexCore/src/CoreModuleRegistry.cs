/*
 * Builds the dependency-injection setup for the core layer as an Autofac module. Load hands the
 * same ContainerBuilder to a series of private helpers, each adding the registrations for one
 * area, and then registers a set of platform wrappers directly. Nothing is resolved here; the
 * registrations take effect only when the builder is built into a container. Parsers and duplicate
 * operations share one service each and carry typed metadata (a category and a model type), so a
 * consumer can tell the implementations apart by those keys. Load also replaces a static
 * authentication client, a side effect outside the container.
 */
using Autofac;
using Selsatia.Sollemex.Core.Buildings;
using Selsatia.Sollemex.Core.Buildings.CopyPaste;
using Selsatia.Sollemex.Core.Buildings.Models;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Http;
using Selsatia.Sollemex.Core.Contracts.Localization;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Operations;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.ProjectMetadata;
using Selsatia.Sollemex.Core.Contracts.Rights;
using Selsatia.Sollemex.Core.Contracts.Security;
using Selsatia.Sollemex.Core.Contracts.UsageStatistics;
using Selsatia.Sollemex.Core.Device;
using Selsatia.Sollemex.Core.Helper;
using Selsatia.Sollemex.Core.Http;
using Selsatia.Sollemex.Core.Localization;
using Selsatia.Sollemex.Core.Navigation;
using Selsatia.Sollemex.Core.Operations;
using Selsatia.Sollemex.Core.Parameter;
using Selsatia.Sollemex.Core.Project;
using Selsatia.Sollemex.Core.Project.Parsing;
using Selsatia.Sollemex.Core.ProjectMetadata;
using Selsatia.Sollemex.Core.Rights;
using Selsatia.Sollemex.Core.UsageStatistics;
using Selsatia.Sollemex.Core.UsageStatistics.Interfaces;
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Types;
using System.Linq.Expressions;
using EntityType = Selsatia.Sollemex.Universal.Types.EntityType;
using Selsatia.Sollemex.Core.Navigation.BreadCrumbNameResolvers;

namespace Selsatia.Sollemex.Core
{
	/// <summary>
	/// Registers the Core components.
	/// </summary>
    public partial class CoreModuleRegistry : Module
	{
		/// <inheritdoc/>
		protected override void Load(ContainerBuilder builder)
		{
			// Registered only under its own concrete type, so it resolves as CoreModule and gets a
			// new instance on each resolve.
			builder.RegisterType<CoreModule>();
            
			// Call order matters only where two helpers register the same service. Autofac then
			// returns the last registration for a single resolve and every registration for an
			// enumerable resolve.
			LoadBuildingTypes(builder);
			LoadChannelTypes(builder);
			LoadParameterTypes(builder);
			LoadDataPointTypes(builder);
			LoadDeviceStateTypes(builder);
            LoadUsageStatisticsTypes(builder);
			LoadNavigationTypes(builder);
			LoadDeviceTypes(builder);
			LoadCommonTypes(builder);
			LoadDiscoveryTypes(builder);
			LoadValidationServiceTypes(builder);
			LoadProjectImportExportTypes(builder);
			LoadProjectMetadataServices(builder);
			LoadModelValidation(builder);
			LoadRights(builder);
			LoadProjectTypes(builder);
			LoadUserTypes(builder);
			LoadChangeLogTypes(builder);
			LoadZoneTypes(builder);
			LoadTradeTypes(builder);
			LoadComponentTypes(builder);
			LoadProjectIntegrity(builder);
			LoadAddresses(builder);
		    LoadCommissioningStuff(builder);
			LoadReleaseTypes(builder);
			LoadGdsApiTypes(builder);
		    LoadDeviceCredentialTypes(builder);
		    
            // One shared instance backs both services. Because it is also an IStartable, Autofac
            // starts it when the container is built, and the object injected as ISslEnvironment is
            // that same started instance.
            builder.RegisterType<SslEnvironment>().As<ISslEnvironment>().As<IStartable>().SingleInstance();
            // Exposed under two distinct IProcess interfaces: the unqualified one comes from the
            // using directives, and the other is Core's Contracts.IProcess. Each resolve creates a
            // new wrapper.
            builder.RegisterType<ProcessWrapper>().As<IProcess>().As<Contracts.IProcess>();
            // Universal's notifier implements the interface (it publishes the texts for the views); Core's popup of the
            // same name does not.
            builder.RegisterType<Universal.Infrastructure.AsyncResultNotifier>().As<IAsyncResultNotifier>().SingleInstance();
			// These wrappers get a new instance per resolve unless SingleInstance is chained, as
			// it is for the link browser provider, the environment wrapper and the sidebar helper.
			builder.RegisterType<SleepPreventer>().As<ISleepPreventer>();
            builder.RegisterType<NativeMethodsWrapper>().As<INativeMethods>();
			builder.RegisterType<MemoryFileFactory>().As<IMemoryFileFactory>();
			builder.RegisterType<LinkBrowserProvider>().As<ILinkBrowserProvider>().SingleInstance();
            builder.RegisterType<EnvironmentWrapper>().As<IEnvironmentWrapper>().SingleInstance();
			builder.RegisterType<SidebarLocalizationHelper>().As<ISidebarLocalizationHelper>().SingleInstance();
			RegisterDuplicationRegistrations(builder);
			
			// Needs to be done this way, since we only have the Universal project referenced here.
			// If the implementation class would have been defined inside an NO to which Core has a dependency,
			// it would be done in the modules own DI package.
			BasicUtf8AuthenticationClient.ReplaceOriginalAuthenticationClient();

			base.Load(builder);
		}

        /// <summary>
        /// Wires the usage-statistics components. Only the collection observer is a singleton; the
        /// others are created fresh on each resolve.
        /// </summary>
        private static void LoadUsageStatisticsTypes(ContainerBuilder builder)
        {
            // No interface other than IStartable is declared, and As replaces the default
            // self-registration. The observer is therefore created and started when the container
            // is built, but it cannot be injected by its own type.
            builder.RegisterType<UsageStatisticsDeviceCollectionObserver>().SingleInstance().As<IStartable>();
            builder.RegisterType<UsageStatisticsDeviceObserver>().As<IUsageStatisticsDeviceObserver>();
            builder.RegisterType<UsageStatisticsService>().As<IUsageStatisticsService>();
            builder.RegisterType<UsageStatisticsFeature>().As<IUsageStatisticsFeature>();
            builder.RegisterType<UsageStatisticsTriggerService>().As<IUsageStatisticsTriggerService>();
        }
        
		/// <summary>
		/// WorkbenchProjectsService is shared for the container's lifetime, while the port manager
		/// and the update service are created per resolve.
		/// </summary>
		private static void LoadProjectMetadataServices(ContainerBuilder builder)
		{
			builder.RegisterType<WorkbenchProjectsService>().As<IWorkbenchProjectsService>().SingleInstance();
			builder.RegisterType<PortManager>().As<IPortManager>();
			builder.RegisterType<UpdateWorkbenchProjectService>().As<IUpdateWorkbenchProjectService>();
		}
		
		/// <summary>
		/// Registers the duplication factory and handlers as singletons, plus one
		/// IParentChildDuplicateOperation per entity kind. Each operation is tagged with the
		/// EntityType category and the model interface it handles.
		/// </summary>
		private static void RegisterDuplicationRegistrations(ContainerBuilder builder)
		{
			builder.RegisterType<DuplicationOperationFactory>().As<IDuplicationOperationFactory>().SingleInstance();
			builder.RegisterType<AssociationDuplicationHandler>().As<IAssociationDuplicationHandler>().SingleInstance();
			builder.RegisterType<ParentChildHandler>().As<IParentChildHandler>().SingleInstance();

			// Each WithMetadata call sets one DuplicateMetaData property, and both end up on the
			// same registration. For this operation, Category is TypedElement and Model is
			// ILocationModel.
			builder.RegisterType<LocationDuplicateOperation>()
			       .As<IParentChildDuplicateOperation>()
			       .WithMetadata<DuplicateMetaData>(meta => { meta.For(data => data.Category, EntityType.TypedElement); })
			       .WithMetadata<DuplicateMetaData>(meta => { meta.For(data => data.Model, typeof(ILocationModel)); });

			builder.RegisterType<DeviceDataPointDuplicateOperation>()
			       .As<IParentChildDuplicateOperation>()
			       .WithMetadata<DuplicateMetaData>(meta => { meta.For(data => data.Category, EntityType.DeviceDataPoint); })
			       .WithMetadata<DuplicateMetaData>(meta => { meta.For(data => data.Model, typeof(IDeviceDataPointModel)); });

			// The model type is written with its full name because it lives in the KNX data point
			// module's contracts, which this file does not import.
			builder.RegisterType<KnxDataPointDuplicateOperation>()
			       .As<IParentChildDuplicateOperation>()
			       .WithMetadata<DuplicateMetaData>(meta => { meta.For(data => data.Category, EntityType.KnxDataPoint); })
			       .WithMetadata<DuplicateMetaData>(meta => { meta.For(data => data.Model, typeof(Selsatia.Sollemex.Modules.KNXDataPoint.Contracts.IKnxDataPointModel)); });
			
			builder.RegisterType<ChannelDuplicateOperation>()
			       .As<IParentChildDuplicateOperation>()
			       .WithMetadata<DuplicateMetaData>(meta => { meta.For(data => data.Category, EntityType.Channel); })
			       .WithMetadata<DuplicateMetaData>(meta => { meta.For(data => data.Model, typeof(IChannelModel)); });
			
			builder.RegisterType<ChannelRefDuplicateOperation>()
			       .As<IParentChildDuplicateOperation>()
			       .WithMetadata<DuplicateMetaData>(meta => { meta.For(data => data.Category, EntityType.ChannelRef); })
			       .WithMetadata<DuplicateMetaData>(meta => { meta.For(data => data.Model, typeof(Selsatia.Sollemex.Core.Contracts.Components.IChannelRefModel)); });
		}

		/// <summary>
		/// Rights use the same pattern as the other model types: a service, a model registered as
		/// an IServiceObject, and a parser keyed by category.
		/// </summary>
		private static void LoadRights(ContainerBuilder builder)
		{
			builder.RegisterType<RightsService>().As<IRightsService>();
			
			// The model is exposed as IRightModel and as IServiceObject. Each resolve creates a
			// separate instance, so the two services never share one object.
			builder.RegisterType<RightModel>()
			       .As<IRightModel>()
			       .As<Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject>();

			// The parser's Model metadata is the concrete RightModel class, not the interface. The
			// duplicate operations above are keyed by interfaces instead.
			builder.RegisterType<RightModelParser>()
			       .As<Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IEntityParser>()
			       .WithMetadata<Selsatia.Sollemex.ConfigurationServiceClient.Contracts.ParserMetaData>(m => { m.For(s => s.Category, EntityType.Right); })
			       .WithMetadata<Selsatia.Sollemex.ConfigurationServiceClient.Contracts.ParserMetaData>(m => { m.For(s => s.Model, typeof(RightModel)); });
		}

		/// <summary>
		/// Addresses follow the rights pattern: an AddressModel registered as IServiceObject, and a
		/// parser tagged with the Address category and the concrete model class.
		/// </summary>
		private static void LoadAddresses(ContainerBuilder builder)
		{
			builder.RegisterType<AddressModel>()
			       .As<IAddressModel>()
			       .As<Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject>();

			builder.RegisterType<AddressModelParser>()
			       .As<Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IEntityParser>()
			       .WithMetadata<Selsatia.Sollemex.ConfigurationServiceClient.Contracts.ParserMetaData>(m => { m.For(s => s.Category, EntityType.Address); })
			       .WithMetadata<Selsatia.Sollemex.ConfigurationServiceClient.Contracts.ParserMetaData>(m => { m.For(em => em.Model, typeof(AddressModel)); });
		}

		/// <summary>
		/// Wires the location parser, the location model, the breadcrumb resolvers and the building
		/// services. Only ActionMessage, the tile container configuration and the structure
		/// extractor are shared instances.
		/// </summary>
		private static void LoadBuildingTypes(ContainerBuilder containerBuilder)
		{
			// The Category key must be unique among IEntityParser registrations. A second parser
			// for EntityType.TypedElement would make lookup by category ambiguous.
			containerBuilder.RegisterType<LocationModelParser>().As<Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IEntityParser>()
			                .WithMetadata<Selsatia.Sollemex.ConfigurationServiceClient.Contracts.ParserMetaData>(m => { m.For(s => s.Category, EntityType.TypedElement); })
			                .WithMetadata<Selsatia.Sollemex.ConfigurationServiceClient.Contracts.ParserMetaData>(m => { m.For(em => em.Model, typeof(LocationModel)); });
			containerBuilder.RegisterType<ActionMessage>().As<IActionMessage>().SingleInstance();
			// Two resolvers share IBreadCrumbNameResolver. An enumerable resolve yields both,
			// while a single resolve yields the Selsatia device resolver because it is registered
			// last.
			containerBuilder.RegisterType<BuildingNameResolver>().As<IBreadCrumbNameResolver>();
			containerBuilder.RegisterType<SelsatiaDeviceNameResolver>().As<IBreadCrumbNameResolver>();
			containerBuilder.RegisterType<BuildingTileContainerConfiguration>().As<IBuildingTileContainerConfiguration>().SingleInstance();
			// LocationModel is created fresh on each resolve, so code that asks for ILocationModel
			// gets a new, independent object every time.
			containerBuilder.RegisterType<LocationModel>().As<ILocationModel>().As<Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject>();
			containerBuilder.RegisterType<BuildingStructureExtractor>().As<IBuildingStructureExtractor>().SingleInstance();
			containerBuilder.RegisterType<ChangePositionHandler>().As<IChangePositionHandler>();
			containerBuilder.RegisterType<LocationHierarchyService>().As<ILocationHierarchyService>();
		}

		/// <summary>
		/// Channel models have only a parser here. It is tagged with the Channel category and the
		/// concrete ChannelModel class, matching the pattern for locations, rights and addresses.
		/// </summary>
		private static void LoadChannelTypes(ContainerBuilder containerBuilder)
		{
			containerBuilder.RegisterType<ChannelModelParser>().As<Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IEntityParser>()
			                .WithMetadata<Selsatia.Sollemex.ConfigurationServiceClient.Contracts.ParserMetaData>(m => { m.For(s => s.Category, EntityType.Channel); })
			                .WithMetadata<Selsatia.Sollemex.ConfigurationServiceClient.Contracts.ParserMetaData>(m => { m.For(em => em.Model, typeof(ChannelModel)); });
		}
		
		/// <summary>
		/// Both aggregators and the resource provider are per-dependency, so each consumer gets its
		/// own instance.
		/// </summary>
		private static void LoadParameterTypes(ContainerBuilder containerBuilder)
		{
			containerBuilder.RegisterType<ChannelParameterAggregator>().As<IChannelParameterAggregator>();
			containerBuilder.RegisterType<ChannelRefParameterAggregator>().As<IChannelRefParameterAggregator>();
			containerBuilder.RegisterType<DefaultParameterResourceProvider>().As<IParameterResourceProvider>();
		}
	}
}
