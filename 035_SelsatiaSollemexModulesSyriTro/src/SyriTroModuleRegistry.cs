/*
 * Builds the Autofac registrations for the module's services, view models, views, windows,
 * parsers, operations and assistant types. Autofac calls Load once while the container is built:
 * it runs RegisterModule and then RegisterDualTecClasses, which ends by calling
 * LoadAssistantTypes, so everything is registered in one pass. Types without SingleInstance get a
 * new instance per resolve. The few singletons marked AutoActivate are created when the container
 * is built. Several implementations share one service, such as IEntityParser, IConnectionEvaluator
 * or IAdditionalCreateDeviceOperation, so a consumer taking IEnumerable of that service receives
 * all of them in registration order. Views and windows are registered by string key and must be
 * resolved by that same key.
 */
namespace Selsatia.Sollemex.Modules.SyriTro
{
   using Autofac;
   using Autofac.Builder;
   using Autofac.Features.Decorators;

   using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
   using Selsatia.Sollemex.Core.Contracts;
   using Selsatia.Sollemex.Core.Contracts.Assistant;
   using Selsatia.Sollemex.Core.Contracts.Buildings;
   using Selsatia.Sollemex.Core.Contracts.Channel;
   using Selsatia.Sollemex.Core.Contracts.Commissioning;
   using Selsatia.Sollemex.Core.Contracts.Components;
   using Selsatia.Sollemex.Core.Contracts.DataPoints;
   using Selsatia.Sollemex.Core.Contracts.Device;
   using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;
   using Selsatia.Sollemex.Core.Contracts.Projects;
   using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
   using Selsatia.Sollemex.Core.Contracts.Security;
   using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
   using Selsatia.Sollemex.Core.Contracts.Validation;
   using Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources.Factories.BuildingsAndDevices;
   using Selsatia.Sollemex.Modules.SyriTro.Assistant;
   using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration;
   using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentsAndConsumer;
   using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.General;
   using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.Hints;
   using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.SceneConfiguration;
   using Selsatia.Sollemex.Modules.SyriTro.Commissioning;
   using Selsatia.Sollemex.Modules.SyriTro.Contracts.Commissioning;
   using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;
   using Selsatia.Sollemex.Modules.SyriTro.Contracts.Models;
   using Selsatia.Sollemex.Modules.SyriTro.Contracts.Operations;
   using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
   using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services.PersistenceInformation;
   using Selsatia.Sollemex.Modules.SyriTro.Contracts.SlotDefinitions;
   using Selsatia.Sollemex.Modules.SyriTro.Contracts.ViewModels;
   using Selsatia.Sollemex.Modules.SyriTro.Mapping;
   using Selsatia.Sollemex.Modules.SyriTro.Models;
   using Selsatia.Sollemex.Modules.SyriTro.Operations;
   using Selsatia.Sollemex.Modules.SyriTro.Parser;
   using Selsatia.Sollemex.Modules.SyriTro.Reports;
   using Selsatia.Sollemex.Modules.SyriTro.Services;
   using Selsatia.Sollemex.Modules.SyriTro.Services.PersistenceInformation;
   using Selsatia.Sollemex.Modules.SyriTro.SlotDefinitions;
   using Selsatia.Sollemex.Modules.SyriTro.ViewModels;
   using Selsatia.Sollemex.Modules.SyriTro.Views;
   using Selsatia.Sollemex.Modules.SyriTro.Validator;
   using Selsatia.Sollemex.Modules.Visualization.Contracts.Operations;
   using Selsatia.Sollemex.Universal.Infrastructure;
   using Selsatia.Sollemex.Universal.Types;

   using AssistantStepHintDialog = Selsatia.Sollemex.Modules.SyriTro.Assistant.AssistantStepHintDialog;
   using IAssistantStepHintDialogViewModel = Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.Hints.IAssistantStepHintDialogViewModel;

   /// <summary>
   /// Autofac module; adding it to a ContainerBuilder with RegisterModule makes Autofac invoke Load
   /// below with that builder.
   /// </summary>
   public class SyriTroModuleRegistry : Module
   {
      /// <summary>
      /// Order matters only where two calls register the same service, because Autofac then uses
      /// the later registration for a single resolve and returns both for a collection.
      /// </summary>
      protected override void Load(ContainerBuilder builder)
      {
         this.RegisterModule(builder);
         this.RegisterDualTecClasses(builder);
      }

      /// <summary>
      /// Static and stateless, so it only writes to the given builder. It is reached solely through
      /// the last line of RegisterDualTecClasses.
      /// </summary>
      private static void LoadAssistantTypes(ContainerBuilder builder)
      {
         // Registered only under the key "AssistantContainerView" as object, not as its own type.
         // A caller must use ResolveNamed<object> with that exact string, and a misspelled key
         // fails at resolve time, not at build time.
         builder.RegisterType<AssistantContainerView>().Named<object>("AssistantContainerView");

         // Open generic registration: any closed IAssistantViewModelIncarnator<T> is served by
         // AssistantViewModelIncarnator<T> with the same T. For example, T = ItemViewModel yields
         // AssistantViewModelIncarnator<ItemViewModel>.
         builder.RegisterGeneric(typeof(AssistantViewModelIncarnator<>))
             .As(typeof(IAssistantViewModelIncarnator<>));

         builder.RegisterType<AssistantZoomLevel>().As<IAssistantZoomLevel>();

         builder.RegisterType<AssistantContainerViewModel>().As<IAssistantContainerViewModel>();

         // Singleton, so every view model that depends on the bottom control shares one instance
         // and sees the same state.
         builder.RegisterType<AssistantBottomControlViewModel>()
            .As<IAssistantBottomControlViewModel>()
            .SingleInstance();

         builder.RegisterType<AssistantFactory>().As<IAssistantFactory>();

         // Assistant.Assistant is qualified because Assistant is also a namespace here. As a
         // singleton, all consumers of IAssistant share one assistant.
         builder.RegisterType<Assistant.Assistant>().As<IAssistant>().SingleInstance();

         // Singleton, so the mode held by this object is shared container-wide rather than per
         // consumer.
         builder.RegisterType<ObvobexMode>().As<IObvobexMode>().SingleInstance();

         builder.RegisterType<BuildingZoomViewRegionNameProvider>()
            .As<IBuildingZoomViewRegionNameProvider>()
            .SingleInstance();

         // Not a singleton: each consumer resolving IAssistantNavigationState gets its own
         // instance, so navigation state is not shared through the container.
         builder.RegisterType<AssistantNavigationState>().As<IAssistantNavigationState>();

         builder.RegisterType<IntroductionDialog>().As<IIntroductionDialog>();
         // Windows are per-dependency, so each resolve creates a new Window. A WPF window cannot
         // be shown again once it has been closed.
         builder.RegisterType<AssistantStepHintDialog>().Named<System.Windows.Window>("AssistantStepHintDialog");
         builder.RegisterType<AssistantStepHintDialogViewModel>().As<IAssistantStepHintDialogViewModel>();
         builder.RegisterType<AssistantComponentsAndConsumerHintFactory>().As<IAssistantComponentsAndConsumerHintFactory>();

         builder.RegisterType<AssistantCheckDeviceCertificateDialog>().Named<System.Windows.Window>("AssistantCheckDeviceCertificateDialog");
         builder.RegisterType<AssistantCheckDeviceCertificateDialogViewModel>().As<IAssistantCheckDeviceCertificateDialogViewModel>();

         builder.RegisterType<AssistantCheckDeviceCertificatesHintFactory>().As<IAssistantCheckDeviceCertificatesHintFactory>();

         // Registered as its own type only, with no interface, so consumers must depend on
         // ItemViewModel directly.
         builder.RegisterType<ItemViewModel>();

         builder.RegisterType<AssistantLocalizedPathProvider>().As<IAssistantLocalizedPathProvider>();

         builder.RegisterType<AssistantDialog>().As<IAssistantDialog>();

         builder.RegisterType<AssistantStepLoader>().As<IAssistantStepLoader>();

         builder.RegisterType<AssistantBreadCrumbViewModel>().As<IAssistantBreadCrumbViewModel>();

         builder.RegisterType<AssistantStepViewModel>().As<IAssistantStepViewModel>();

         builder.RegisterType<AssistantComponentAndConsumerLibraryViewModel>().As<IAssistantComponentAndConsumerLibraryViewModel>();
         builder.RegisterType<AssistantComponentAndConsumerLibraryView>();

         builder.RegisterType<AssistantSwitchService>().As<IAssistantSwitchService>();

         builder.RegisterType<CloseAssistantService>().As<ICloseAssistantService>();

         builder.RegisterType<Assistant.Steps.Completion.CompletionStepView>()
            .Named<object>(AssistantNames.Views.Completion);

         // Both the view model and its interface are nested inside CompletionStepView, hence the
         // long qualified names.
         builder.RegisterType<Assistant.Steps.Completion.CompletionStepView.CompletionStepViewModel>().As<Assistant.Steps.Completion.CompletionStepView.ICompletionStepViewModel>();

         // Steps are keyed by AssistantNames constants as IAssistantStep. A step loader can
         // therefore pick a step by name; a name with no registration throws when resolved.
         builder.RegisterType<AssistantComponentAndConsumerStep>()
            .Named<IAssistantStep>(AssistantNames.Steps.ConsumerAndComponents);

         builder.RegisterType<AssistantComponentAndConsumerView>()
            .Named<object>(AssistantNames.Views.ComponentsAndConsumer);

         // Nested view model registered only as its own concrete type, so consumers inject the
         // class itself.
         builder.RegisterType<Assistant.Steps.ComponentsAndConsumer.AssistantComponentAndConsumerView.AssistantComponentAndConsumerViewModel>()
            .AsSelf();

         builder.RegisterType<AssistantComponentAndConsumerLibraryViewModelAdapter>().As<IAssistantComponentAndConsumerLibraryViewModelAdapter>();

         // Reachable both by key as IAssistantStep and by type as IAssistantConfigurationStep.
         // Without SingleInstance, these two lookups give separate instances.
         builder.RegisterType<AssistantConfigurationStep>()
            .Named<IAssistantStep>(AssistantNames.Steps.Configuration)
            .As<IAssistantConfigurationStep>();

         builder.RegisterType<AssistantConfigurationView>()
            .Named<object>(AssistantNames.Views.ComponentsAndConsumerConfiguration);

         builder.RegisterType<AssistantConfigurationStepViewModel>().As<IAssistantConfigurationStepViewModel>();

         // Same dual registration as the configuration step, keyed and typed, and per-dependency
         // too.
         builder.RegisterType<AssistantSceneConfigurationStep>()
            .Named<IAssistantStep>(AssistantNames.Steps.SceneConfiguration)
            .As<IAssistantSceneConfigurationStep>();

         builder.RegisterType<AssistantSceneConfigurationView>()
            .Named<object>(AssistantNames.Views.SceneConfiguration);

         builder.RegisterType<AssistantSceneConfigurationStepViewModel>().As<IAssistantSceneConfigurationStepViewModel>();

         builder.RegisterType<NextSceneHandler>().As<INextSceneHandler>();

         builder.RegisterType<NextSceneProvider>().As<INextSceneProvider>();

         builder.RegisterType<AssistantSidebarHint>()
            .Named<object>(AssistantNames.Views.AssistantSidebarHint);

         builder.RegisterType<AssistantSidebarHintViewModel>().As<IAssistantSidebarHintViewModel>();

         // Wraps every resolved IBuildingZoomViewSideBarService in AssistantSidebarDecorator. The
         // decorator receives the inner implementation through its constructor, so consumers get
         // the decorated service without changing their dependency.
         builder.RegisterDecorator<AssistantSidebarDecorator, IBuildingZoomViewSideBarService>();

         builder.RegisterType<AssistantStepNavigationRequest>().As<IAssistantStepNavigationRequest>();

         builder.RegisterType<NextComponentProvider>().As<INextComponentProvider>();

         // One type under two services but per-dependency, so resolving IConfigurationItemData and
         // IMinimalConfiguration separately yields two different objects.
         builder.RegisterType<ConfigurationItemData>().As<IConfigurationItemData>().As<IMinimalConfiguration>();

         builder.RegisterType<UnconnectablesProvider>().As<IUnconnectablesProvider>();

         builder.RegisterType<MissingCertificateProvider>().As<IMissingCertificateProvider>();

         builder.RegisterType<OrderedCollectionProvider>().As<IOrderedCollectionProvider>();

         builder.RegisterType<NextComponentHandler>().As<INextComponentHandler>();

         builder.RegisterType<ComponentConnectionsObserver>().As<IComponentConnectionsObserver>();

         builder.RegisterType<DeviceCredentialsObserver>().As<IDeviceCredentialsObserver>();

         builder.RegisterType<AssistantStepIntroduction>().Named<System.Windows.Window>("AssistantStepIntroduction");
         builder.RegisterType<AssistantStepIntroductionViewModel>().As<IAssistantStepIntroductionViewModel>();

         // Singleton with AutoActivate: the instance is created when the container is built, so
         // any work its constructor does happens before anything requests it.
         builder.RegisterType<AssistantStatePersistenceService>()
            .As<IAssistantStatePersistenceService>()
            .SingleInstance()
            .AutoActivate();

         builder.RegisterType<AssistantStateUpdatePerformer>()
            .As<IAssistantStateUpdatePerformer>();

         builder.RegisterType<AssistantStateModelProvider>().As<IAssistantStateModelProvider>();
         // AssistantStateModel is also the Model type named in the parser metadata below, and each
         // resolve of IAssistantState creates a fresh model.
         builder.RegisterType<AssistantStateModel>().As<IAssistantState>();

         // Parsers share the IEntityParser service. The ParserMetaData lets consumers pick one by
         // Category and Model via Autofac's metadata support without creating the others.
         builder.RegisterType<AssistantStateModelParser>()
            .As<IEntityParser>()
            .WithMetadata<ParserMetaData>(
               metaInfo =>
                  {
                     // Category AssistantState ties this parser to that entity type. Giving a
                     // second parser the same category would make the choice depend on how
                     // consumers handle duplicates.
                     metaInfo.For(data => data.Category, EntityType.AssistantState);
                     metaInfo.For(data => data.Model, typeof(AssistantStateModel));
                  });

         // register to validation dialog as checker for save lock
         builder.RegisterType<ProjectValidationAssistantUnfinishedLock>().As<IProjectValidationLock>();
      }

      /// <summary>
      /// Registers the module's entry type and its required-entities description.
      /// </summary>
      private void RegisterModule(ContainerBuilder builder)
      {
         // Registered as its own type only, as a singleton, so every resolve of SyriTroModule
         // returns one shared instance.
         builder.RegisterType<SyriTroModule>().SingleInstance();
         // Per-dependency; consumers collecting IModuleRequiredEntities receive this alongside any
         // other registrations of that service.
         builder.RegisterType<SyriTroRequiredEntities>().As<IModuleRequiredEntities>();
      }

      /// <summary>
      /// Registers services, operations, parsers, views and report services, then calls
      /// LoadAssistantTypes as its last step.
      /// </summary>
      private void RegisterDualTecClasses(ContainerBuilder builder)
      {
         // Singleton with AutoActivate, so the consumer provider is built together with the
         // container instead of on first use.
         builder.RegisterType<SyriTroConsumerProvider>()
            .As<ISyriTroConsumerProvider>()
            .SingleInstance()
            .AutoActivate();

         // These providers and services are singletons, so every dependent shares their instances
         // and any cached data they hold.
         builder.RegisterType<SyriTroSlotChannelProvider>().As<ISyriTroSlotChannelProvider>().SingleInstance();
         builder.RegisterType<DualTecConnectionService>().As<IDualTecConnectionService>().SingleInstance();
         builder.RegisterType<DualTecMappingService>().As<IDualTecMappingService>().SingleInstance();
         builder.RegisterType<DualTecInformationService>().As<IDualTecInformationService>().SingleInstance();
         builder.RegisterType<DualTecPackageInformationProvider>().As<IDualTecPackageInformationProvider>().SingleInstance();
         // Also auto-activated, making its constructor run during container build.
         builder.RegisterType<DualTecPersistenceInformationProvider>()
            .As<IDualTecPersistenceInformationProvider>()
            .SingleInstance()
            .AutoActivate();

         // Per-dependency information objects: each resolve creates a new one, so they hold no
         // shared state between consumers.
         builder.RegisterType<DualTecInformationDevice>().As<IDualTecInformationDevice>();
         builder.RegisterType<DualTecInformationComponent>().As<IDualTecInformationComponent>();
         builder.RegisterType<DualTecInformationConnectable>().As<IDualTecInformationConnectable>();
         builder.RegisterType<DualTecChannelInformation>().As<IDualTecChannelInformation>();

         builder.RegisterType<SlotActivationEvaluator>().As<ISlotActivationEvaluator>();
         // The slot connection service is a singleton, while its adapter registered further down
         // is per-dependency; each new adapter therefore wraps whatever it resolves, including
         // this shared service.
         builder.RegisterType<SlotConnectionService>().As<ISlotConnectionService>().SingleInstance();
         builder.RegisterType<DatapointviewService>().As<IDatapointviewService>().SingleInstance();

         builder.RegisterType<SyriTroCertificateParameterProvider>().As<ISyriTroCertificateParameterProvider>().SingleInstance();

         builder.RegisterType<ChannelConnector>().As<IChannelConnector>();

         // Two implementations of IAdditionalDisconnectConnectionOperation. A collection resolve
         // returns consumer then component in this order, while a single resolve gets only the
         // component operation, the later registration.
         builder.RegisterType<AdditionalDisconnectConsumerOperation>().As<IAdditionalDisconnectConnectionOperation>();
         builder.RegisterType<AdditionalDisconnectComponentOperation>().As<IAdditionalDisconnectConnectionOperation>();
         // Joins the IAdditionalDeleteDevicesOperation collection that the delete logic
         // enumerates.
         builder.RegisterType<AdditionalDeleteChannelMappingOperation>().As<IAdditionalDeleteDevicesOperation>();
         builder.RegisterType<SensorGroupingService>().As<ISensorGroupingService>();

         // Both evaluators are added to the IConnectionEvaluator collection; a single resolve
         // would return only ChannelMappingConnectionEvaluator.
         builder.RegisterType<ChannelviewConnectionEvaluator>().As<IConnectionEvaluator>();
         builder.RegisterType<ChannelMappingConnectionEvaluator>().As<IConnectionEvaluator>();
         builder.RegisterType<CommissioningConnectorCreator>().As<ICommissioningConnectorCreator>();
         // Added as one ICommissioningPlugIn; a consumer taking the collection receives it
         // alongside any other plug-ins registered for that service.
         builder.RegisterType<SyriTroCommissioningPlugIn>().As<ICommissioningPlugIn>();

         builder.RegisterType<ChannelConnectorService>().As<IChannelConnectorService>().SingleInstance();

         // Two IConnectChannelsOperation implementations; the singleton operations service below
         // keeps whatever set it receives for its whole lifetime.
         builder.RegisterType<ConnectCommandToActuatorsOperation>().As<IConnectChannelsOperation>();
         builder.RegisterType<ConnectStatusesToActuatorOperation>().As<IConnectChannelsOperation>();
         builder.RegisterType<ChannelConnectorOperationsService>().As<IChannelConnectorOperationsService>().SingleInstance();

         // The parameter investigators are singletons, each under its own interface, so read-only
         // and writable variants are distinct services.
         builder.RegisterType<ChannelConnectorParameterInvestigator>().As<IChannelConnectorParameterInvestigator>().SingleInstance();
         builder.RegisterType<DualTecInformationParameterInvestigator>().As<IDualTecInformationParameterInvestigator>().SingleInstance();
         builder.RegisterType<ObvobexSensorVisualizationParameterInvestigator>().As<IObvobexSensorVisualizationParameterInvestigator>().SingleInstance();
         builder.RegisterType<ObvobexSensorVisualizationParameterReadOnlyInvestigator>().As<IObvobexSensorVisualizationParameterReadOnlyInvestigator>().SingleInstance();
         builder.RegisterType<ObvobexChannelMappingParameterInvestigator>().As<IObvobexChannelMappingParameterInvestigator>().SingleInstance();
         builder.RegisterType<ObvobexChannelMappingParameterReadOnlyInvestigator>().As<IObvobexChannelMappingParameterReadOnlyInvestigator>().SingleInstance();
         builder.RegisterType<ChannelConnectorConnectableProvider>().As<IChannelConnectorConnectableProvider>().SingleInstance();
         // Model typeof(ChannelConnector) matches the concrete type registered above as
         // IChannelConnector.
         builder.RegisterType<ChannelConnectorParser>()
            .As<IEntityParser>()
            .WithMetadata<ParserMetaData>(
               metaInfo =>
                  {
                     metaInfo.For(data => data.Category, EntityType.ChannelConnector);
                     metaInfo.For(data => data.Model, typeof(ChannelConnector));
                  });

         // Category ChannelMapping maps to ChannelMappingModel, the same type registered further
         // down as IChannelMappingModel.
         builder.RegisterType<ChannelMappingModelParser>()
            .As<IEntityParser>()
            .WithMetadata<ParserMetaData>(
               metaInfo =>
                  {
                     metaInfo.For(data => data.Category, EntityType.ChannelMapping);
                     metaInfo.For(data => data.Model, typeof(ChannelMappingModel));
                  });

         builder.RegisterType<SyriTroLibraryTabViewModel>().As<ISyriTroLibraryTabViewModel>();
         builder.RegisterType<SensorVisualizationService>().As<ISensorVisualizationService>();
         builder.RegisterType<AdditionalFunctionDeletedSensorVisualizationOperation>().As<IAdditionalFunctionDeletedOperation>();

         // One of two IAdditionalCreateDeviceOperation registrations; the other is
         // AdditionalCreateAndUpdateChannelMappingsOperation further down, and both arrive in a
         // collection.
         builder.RegisterType<AdditionalCreateApplicationDualTecOperation>().As<IAdditionalCreateDeviceOperation>();
         // Two IProjectTemplateCleaner implementations; a collection resolve returns both in this
         // order.
         builder.RegisterType<ProjectTemplateApplicationDataCleaner>().As<IProjectTemplateCleaner>();
         builder.RegisterType<ProjectTemplateDeviceCertificateCleaner>().As<IProjectTemplateCleaner>();

         // One type under two services, per-dependency, so IEncryptedFilesProvider and
         // IDualTecArtifactsProvider consumers get separate instances.
         builder.RegisterType<DualTecArtifactsProvider>()
            .As<IEncryptedFilesProvider>()
            .As<IDualTecArtifactsProvider>();

         builder.RegisterType<ComponentValidator>().As<IValidator>();
         builder.RegisterType<DualTecChannelEvaluator>().As<IMostAppropriateAssociatedObjectEvaluator>();

         // Keyed by a ViewNames constant; the view model is resolved separately through its
         // interface.
         builder.RegisterType<SyriTroComponentSidebarView>().Named<object>(ViewNames.SyriTroComponentSidebarView);

         // ExternallyOwned: Autofac does not dispose this view model when its lifetime scope ends,
         // so whoever resolves it is responsible for disposal.
         builder.RegisterType<SyriTroComponentSidebarViewModel>()
             .As<ISyriTroComponentSidebarViewModel>()
             .ExternallyOwned();

         builder.RegisterType<SyriTroDeviceSideBarView>().Named<object>(ViewNames.SyriTroDeviceSideBarView);
         builder.RegisterType<ChannelMappingModel>().As<IChannelMappingModel>();
         // The mapping service is a singleton, while each IChannelMappingModel resolve creates a
         // new model.
         builder.RegisterType<ChannelMappingService>().As<IChannelMappingService>().SingleInstance();

         builder.RegisterType<FeatureDefinitionsService>().As<IFeatureDefinitionsService>().SingleInstance();
         builder.RegisterType<CrossDeviceFeatureResult>().As<ICrossDeviceFeatureResult>();

         builder.RegisterType<DisplayNameAndIconProvider>().As<IDisplayNameAndIconProvider>();

         builder.RegisterType<DualTecFunctionChannelReportService>().As<Core.Ui.Reports.ReportDataSources.Factories.BuildingsAndDevices.IDualTecFunctionChannelReportService>();
         builder.RegisterType<SyriTroComponentChannelReportService>().As<ISyriTroComponentChannelReportService>();
         builder.RegisterType<SyriTroComponentReportService>().As<ISyriTroComponentReportService>();
         builder.RegisterType<ComponentGeneralParameterReportService>().As<IComponentGeneralParameterReportService>();

         builder.RegisterType<ScrollIntoViewEntityProvider>().As<IScrollIntoViewEntityProvider>().SingleInstance();
         builder.RegisterType<LastConnectedConsumer>().As<ILastConnectedConsumer>(); // Not a singleton to keep track of the last consumer only in the current session

         builder.RegisterType<PersistenceGuard>().As<IPersistenceGuard>();

         builder.RegisterType<SlotConnectionServiceAdapter>().As<ISlotConnectionServiceAdapter>();
         // One type in two operation collections; the create and update collections each get their
         // own instance.
         builder.RegisterType<AdditionalCreateAndUpdateChannelMappingsOperation>()
            .As<IAdditionalCreateDeviceOperation>()
            .As<IAdditionalUpdateDeviceOperation>();

         // Also exposed as IQuickNavigationItemViewModel, so a collection of quick navigation
         // items includes it, as a different instance from one resolved through
         // ISyriTroDiagPageTileViewModel.
         builder.RegisterType<SyriTroDiagPageTileViewModel>()
            .As<ISyriTroDiagPageTileViewModel>()
            .As<IQuickNavigationItemViewModel>();

         // UsingConstructor forces the constructor taking only ISyriTroDiagPageTileViewModel, even
         // where Autofac would otherwise pick the one with the most resolvable parameters. The
         // tile is registered as its own type and not disposed by the container.
         builder.RegisterType<SyriTroDiagPageTile>()
            .UsingConstructor(typeof(ISyriTroDiagPageTileViewModel))
            .ExternallyOwned();

         // Keyed Window, new per resolve; its view model comes from the separate interface
         // registration.
         builder.RegisterType<ShowDiagnosticPageDialog>().Named<System.Windows.Window>("ShowDiagnosticPageDialog");
         builder.RegisterType<ShowDiagnosticPageViewModel>().As<IShowDiagnosticPageViewModel>();

         builder.RegisterType<ChannelMappingCompleterService>().As<IChannelMappingCompleterService>();

         builder.RegisterType<SyriTroDeviceConnectionParameterService>()
             .As<ISyriTroDeviceConnectionParameterService>();

         // Same pattern as the diagnostic tile: fixed constructor and externally owned.
         builder.RegisterType<EndUserDocumentationTile>()
            .UsingConstructor(typeof(IEndUserDocumentationTileViewModel))
            .ExternallyOwned();

         // Joins the IQuickNavigationItemViewModel collection next to the diagnostic tile view
         // model, after it in order.
         builder.RegisterType<EndUserDocumentationTileViewModel>()
            .As<IEndUserDocumentationTileViewModel>()
            .As<IQuickNavigationItemViewModel>();

         // Runs last, so for any service also registered earlier in this module, a single resolve
         // would get the assistant registration.
         LoadAssistantTypes(builder);
      }
   }
}
