using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Commissioning.DualTec.Interfaces;
using Selsatia.Sollemex.Core.Commissioning.DualTec.Services;
using Selsatia.Sollemex.Core.Commissioning.DualTec.ViewModels;
using Selsatia.Sollemex.Core.Commissioning.DualTec.Views;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.AssociationComparison;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.CleanUp.FunctionScenes;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.CleanUp.FunctionTimer;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.CleanUp.Scenes;
using static Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.CommissioningHashService;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ConflictHandling;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ContentComparison;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.DataMerge;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.EntityHashing;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.EntityHashing.Blacklists;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashComparison;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashTableCollection;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.MergeActionReferee;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.MergePersistenceHandler;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.Patching;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ProjectCollector;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ProjectVersionCheck;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.Sorting;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.Validation;
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Commissioning.Interfaces.Services;
using Selsatia.Sollemex.Core.Commissioning.Models;
using Selsatia.Sollemex.Core.Commissioning.Models.Backup;
using Selsatia.Sollemex.Core.Commissioning.Models.CommissioningBackupHandling;
using Selsatia.Sollemex.Core.Commissioning.Models.CommissioningOperation;
using static Selsatia.Sollemex.Core.Commissioning.Models.CommissioningOperation.ConfigurationResultFactory;
using Selsatia.Sollemex.Core.Commissioning.Models.ConfigurationChannel;
using Selsatia.Sollemex.Core.Commissioning.Models.GdsResponseHandling;
using static Selsatia.Sollemex.Core.Commissioning.Models.StepFactory;
using Selsatia.Sollemex.Core.Commissioning.Services;
using Selsatia.Sollemex.Core.Commissioning.Services.CommissioningViewLock;
using Selsatia.Sollemex.Core.Commissioning.ViewModels;
using Selsatia.Sollemex.Core.Commissioning.ViewModels.ProgressGroups;
using Selsatia.Sollemex.Core.Commissioning.Views;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Contracts.WorkInProgress;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Universal.FileDialog;
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Universal.Version;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Selsatia.Sollemex.Core.Commissioning
{
    ///-------------------------------------------------------------------------------------------------
    ///<summary>Commissioning module registry. This is necessary to let Autofac know which implementation
    ///          to use for an service.</summary>
    ///-------------------------------------------------------------------------------------------------
    public class CommissioningModuleRegistry : Module
    {
        ///-------------------------------------------------------------------------------------------------
        ///<summary>Override this to add module components to <paramref name="builder" />.</summary>
        ///
        ///<param name="builder">The builder through which components can be
        ///                      registered.</param>
        ///-------------------------------------------------------------------------------------------------
        protected override void Load(ContainerBuilder builder)
        {
            // One controller instance answers all three interfaces, because SingleInstance applies
            // to the whole registration rather than to each As call. Code that resolves
            // IWorkInProgressPlugin and code that asks for the controller interface therefore see
            // the same object and the same state.
            builder.RegisterType<CommissioningWorkInProgressPluginController>()
                .As<ICommissioningWorkInProgressPluginController>()
                .As<ICommissioningWorkInProgressPlugin>()
                .As<IWorkInProgressPlugin>().SingleInstance();
            // SingleInstance makes the commissioning state service container-wide, so any state it
            // holds is shared by every consumer resolved from this container or any of its
            // lifetime scopes.
            builder.RegisterType<DeviceCommissioningStateService>()
                .As<IDeviceCommissioningStateService>().SingleInstance();
            // UsingConstructor makes Autofac use only the popup constructor whose single parameter
            // is a CommissioningViewModel and ignore any other constructors. Each resolve creates
            // a new popup, but because the view model is a single instance, every popup is bound
            // to the same view model.
            builder.RegisterType<RowBasedCommissioningPopup>()
                .As<ICommissioningPopup>()
                .UsingConstructor(typeof(CommissioningViewModel));
            // Registered as its own concrete type, not behind an interface, so the popup
            // constructor and other consumers must request CommissioningViewModel itself; its
            // nested factory, notifier and discover handler registered further down are separate,
            // per-dependency registrations.
            builder.RegisterType<CommissioningViewModel>().SingleInstance();
            builder.RegisterType<CommissioningItemFactory>()
                .As<ICommissioningItemFactory>();
            // The item collection is a single instance, so items added through one consumer appear
            // for every consumer of IObservableCollection<ICommissioningItemViewModel>.
            builder.RegisterType<CommissioningViewModelItemCollection>()
                .As<IObservableCollection<ICommissioningItemViewModel>>()
                .SingleInstance();

            // Registrations without SingleInstance use Autofac's default of a new instance for
            // each dependency, so these components do not share state unless they receive a shared
            // service.
            builder.RegisterType<ConfigurableCommissioningComponent>()
                .As<IConfigurableCommissioningComponent>();
            builder.RegisterType<CommissioningOperationRunner>()
                .As<ICommissioningOperationRunner>();
            builder.RegisterType<ConfigurableCommissioningItem>()
                .As<IConfigurableCommissioningOperation>();
            builder.RegisterType<RemainingConfigurationtimeEstimator>()
                .As<IRemainingConfigurationtimeEstimator>();

            // The estimator is registered only under the name ConfigurationTimeEstimator, so an
            // unnamed request for IComponentConfigurationTimeEstimator never receives it directly;
            // the decorator registration below takes this named component as its source.
            builder.RegisterType<ComponentConfigurationTimeEstimator>().Named<IComponentConfigurationTimeEstimator>("ConfigurationTimeEstimator");
            builder.RegisterType<ProgressWeightingCoefficientFactory>()
                .As<IProgressWeightingCoefficientFactory>();

            // Autofac's keyed decorator overload wraps the named estimator in the error-quotient
            // decorator and, because no target key is given, publishes the result as the default
            // IComponentConfigurationTimeEstimator. Each resolve builds a new inner estimator with
            // a new decorator around it, and the component context argument is not used.
            builder.RegisterDecorator<IComponentConfigurationTimeEstimator>((c, inner) => new ComponentConfigurationTimeEstimatorErrorQuotientDecorator(inner), "ConfigurationTimeEstimator");
            builder.RegisterType<ComponentsConfigurationStateLiveTracker>()
                .As<IComponentsConfigurationStateLiveTracker>();
            builder.RegisterType<ComponentsStateUpdater>()
                .As<IComponentsConfigurationStateUpdater>();
            builder.RegisterType<ConfigurationStateRetriever>()
                .As<IConfigurationStateRetriever>();

            builder.RegisterType<DatapointValueHandler>()
                .As<IDatapointValueHandler>();
            // ExternallyOwned means Autofac does not dispose the undo service when its lifetime
            // scope or the container ends; the code that resolves it decides when, or whether, it
            // is disposed.
            builder.RegisterType<CommissioningUndoService>()
                .As<ICommissioningUndoService>()
                .ExternallyOwned();

            builder.RegisterType<ConfigurationStateHandler>()
                .As<IConfigurationStateHandler>();
            // The progress handler is nested in DatapointValueHandler but has its own
            // registration, so it is resolved and constructed independently of the outer handler.
            builder.RegisterType<DatapointValueHandler.ConfigurationProgressHandler>()
                .As<IConfigurationProgressHandler>();
            builder.RegisterType<CurrentComponentHandler>()
                .As<ICurrentComponentHandler>();

            builder.RegisterType<ConfigurableCommissioningComponentStateTracker>()
                .As<IConfigurableCommissioningComponentStateTracker>();
            builder.RegisterType<ConfigureSpecificComponentsService>()
              .As<IConfigureSpecificComponentsService>();

            builder.RegisterType<ConfiguringComponentsJsonSerializerProvider>()
                .As<IConfiguringComponentsJsonSerializerProvider>();
            builder.RegisterType<ConfiguringComponentsJsonSerializerV1>()
                .As<IConfiguringComponentsJsonSerializer>();
            builder.RegisterType<ConfiguringComponentsJsonSerializerProvider.ConfiguringComponentsJsonDefaultEmptySerializer>()
               .As<IConfiguringComponentsJsonDefaultEmptySerializer>();

            builder.RegisterType<ConfigurationChannelUrnService>()
                .As<IConfigurationChannelUrnService>();

            // Two parsers are registered for IGdsComponentsStateResponseParser: V1 here and V2
            // just below. A plain resolve returns V2 because Autofac's default is the last
            // registration, while IEnumerable<IGdsComponentsStateResponseParser> yields V1 and
            // then V2 in registration order.
            builder.RegisterType<GdsComponentsStateResponseParserV1>()
                .As<IGdsComponentsStateResponseParser>();
            builder.RegisterType<ComponentConfigurationState.JSonConfigurationResultV1>()
                .As<IJSonConfigurationResultV1>();
            builder.RegisterType<GdsComponentStateV1>()
                .As<IConfigurationResultV1>();

            builder
                .RegisterType<GdsComponentsStateResponseParserV2>()
                .As<IGdsComponentsStateResponseParser>();
            builder.RegisterType<GdsComponentsStateResponseParserV2.JSonConfigurationResultV2>()
                .As<IJSonConfigurationResultV2>();
            builder.RegisterType<GdsComponentsStateResponseParserV2.ConfigurationResultV2>()
                .As<IConfigurationResultV2>();

            // ComponentConfigurationState is registered three times. The int keys 1 and 2 select
            // the constructor taking a V1 or a V2 result, and each keyed registration also adds an
            // unkeyed IComponentConfigurationState. The string argument has no registration in
            // this module, so a keyed resolve has to receive it as a parameter; a key of another
            // type, such as a long 1, matches neither registration.
            builder.RegisterType<ComponentConfigurationState>()
                .Keyed<IComponentConfigurationState>(1)
                .As<IComponentConfigurationState>()
                .UsingConstructor(typeof(string), typeof(IConfigurationResultV1));
            builder.RegisterType<ComponentConfigurationState>()
                .Keyed<IComponentConfigurationState>(2)
                .As<IComponentConfigurationState>()
                .UsingConstructor(typeof(string), typeof(IConfigurationResultV2));


            // This third, unkeyed registration is the last one made for
            // IComponentConfigurationState, so a plain resolve gets it. Without UsingConstructor,
            // Autofac picks the constructor with the most parameters it can satisfy from the
            // container and the passed parameters.
            builder.RegisterType<ComponentConfigurationState>().As<IComponentConfigurationState>();

            //Parser for DeviceCommissioningState
            builder.RegisterType<DeviceCommissioningStateModelParser>()
                .As<IEntityParser>()
                .WithMetadata<ParserMetaData>(
                    m => {
                        // The metadata is stored with the registration without creating the
                        // parser. A consumer resolving Meta<IEntityParser, ParserMetaData> can
                        // therefore choose the parser for a given EntityType before instantiating
                        // it.
                        m.For(em => em.Category, EntityType.DeviceCommissioningState);
                        // The model recorded here is the nested
                        // DeviceCommissioningStateVersionGuard type, whereas the snapshot parser
                        // registered later records the model class itself.
                        m.For(
                            em => em.Model,
                            typeof(DeviceCommissioningState.DeviceCommissioningStateVersionGuard)
                        );
                    }
                );

            builder.RegisterType<ConfigurationResultFactory>().As<IConfigurationResultFactory>();
            builder.RegisterType<GdsComponentsStateResponseParserDefaultFallbackParser>()
                .As<IGdsComponentsStateResponseParserFallbackParser>();
            builder.RegisterType<GdsCurrentComponentFallBackParser>()
               .As<IGdsCurrentComponentFallBackParser>();

            builder.RegisterType<GdsComponentsStateResponseParserProvider>()
                .As<IGdsComponentsStateResponseParserProvider>();
            builder.RegisterType<GdsCurrentComponentResponseParserV1>()
                .As<IGdsCurrentComponentResponseParser>();

            builder.RegisterType<CommissioningDataCreator>()
                .As<ICommissioningDataCreator>();
            builder.RegisterType<DeviceSettingsCreator>()
                .As<IDeviceSettingsCreator>();

            builder.RegisterType<EntryEncryptionService>()
                .As<IEntryEncryptionService>();

            // This generic async creator turns an IPhysicalDeviceModel into an
            // ICommissioningItemViewModel. It is created per dependency, even though its enclosing
            // CommissioningViewModel is a single instance.
            builder.RegisterType<CommissioningViewModel.CommissioningOperationViewModelFactory>()
                .As<IViewModelCreatorAsync<IPhysicalDeviceModel, ICommissioningItemViewModel>>();
            // An unkeyed ICommissioningItemViewModel resolves to CommissioningOperationViewModel.
            // Key 1 just below maps to ConfigurableCommissioningOperationViewModel, and
            // RegisterDualTecTypes adds key 2 for the DualTec view model, so a plain resolve never
            // returns either keyed type.
            builder.RegisterType<CommissioningOperationViewModel>()
                .As<ICommissioningItemViewModel>();
            builder.RegisterType<CommissioningViewModel.CommissioningResultNotifier>().As<ICommissioningResultNotifier>();
            builder.RegisterType<ConfigurableCommissioningOperationViewModel>().Keyed<ICommissioningItemViewModel>(1);

            builder.RegisterType<RemainingConfigurationtimeEstimator>()
               .As<IRemainingConfigurationtimeEstimator>();
            builder.RegisterType<CommissioningViewModel.DiscoverDeviceHandler>().As<IDiscoverDeviceHandler>();
            builder.RegisterType<ComponentsConfigurationStateLiveTrackerFactory>().As<IComponentsConfigurationStateLiveTrackerFactory>();
            builder.RegisterType<ConfigurableCommissioningOperationViewModel.ConfigurableCommissioningComponentViewModelFactory>().As<IConfigurableCommissioningComponentViewModelFactory>();

            builder.RegisterType<StepFactory>()
                .As<IStepFactory>();
            // The validation service, the project check status and the device-specific validation
            // service are each container-wide single instances, so any state they hold persists
            // across validations for the container's lifetime.
            builder.RegisterType<ValidationServiceLogic>().As<IValidationService>().SingleInstance();
            builder.RegisterType<ProjectCheckStatus>().As<IProjectCheckStatus>().SingleInstance();
            builder.RegisterType<ValidationServiceLogic.DeviceSpecificValidationService>().As<IDeviceSpecificValidationService>().SingleInstance();
            // The lambda runs on every resolve, so each consumer gets its own new, empty
            // List<ValidationMessage>, and messages added by one consumer are not seen by another.
            builder.Register(c => new List<ValidationMessage>()).As<IList<ValidationMessage>>();
            builder.RegisterType<ConfigurableChannelProvider>().As<IConfigurableChannelProvider>();

            builder.RegisterType<ValidationStepFactory>()
                .As<IValidationStepFactory>();
            builder.RegisterType<DeviceSpecificValidationStepFactory>()
                .As<IDeviceSpecificValidationStepFactory>();
            builder.RegisterType<EnterDeviceCommissioningStateStepFactory>()
                .As<IDeviceCommissioningStepFactory>();
            // The hash-based merge services are registered in the middle of Load. For any service
            // registered more than once, this position matters, because Autofac's plain resolve
            // returns the last registration made.
            RegisterHashBasedMergeServices(builder);
            builder.RegisterType<SubDeviceSynchronizationOperationStepFactory>()
                .As<ISubDeviceSynchronizationOperationStepFactory>();
            builder.RegisterType<CommissioningPlugInCompositeStepFactory>()
                .As<ICommissioningPlugInCompositeStepFactory>();
            builder.RegisterType<SaveChangesStepFactory>()
                .As<ISaveChangesStepFactory>();
            builder.RegisterType<CommissioningDataCreatorStepFactory>()
                .As<ICommissioningDataCreatorStepFactory>();
            builder.RegisterType<GetDeviceConfigurationStepFactory>()
                .As<IGetDeviceConfigurationStepFactory>();
            builder.RegisterType<SetDeviceConfigurationStepFactory>()
                .As<ISetDeviceConfigurationStepFactory>();
            builder.RegisterType<SaveNtpToProjectStepFactory>()
                .As<ISaveNtpToProjectStepFactory>();
            builder.RegisterType<SetLastDownloadToProjectStepFactory>()
                .As<ISetLastDownloadToProjectStepFactory>();

            builder.RegisterType<DecryptionStepFactory>()
                .As<IDecryptionStepFactory>();
            builder.RegisterType<EncryptionStepFactory>().As<IEncryptionStepFactory>();
            builder.RegisterType<UploadCommissioningStreamStepFactory>()
                .As<IUploadCommissioningStreamStepFactory>();
            builder.RegisterType<UploadDeviceSettingsStepFactory>()
                .As<IUploadDeviceSettingsStepFactory>();
            builder.RegisterType<ExportProjectToDeviceOperationStepFactory>()
                .As<IExportProjectToDeviceOperationStepFactory>();
            builder.RegisterType<ExportProjectToDeviceOperation>().As<Contracts.Commissioning.IExportProjectToDeviceOperation>();
            builder.RegisterType<LocalizedResultFactory>().As<ILocalizedResultFactory>();
            builder.RegisterType<LocalizedConnectionStateFactory>().As<ILocalizedConnectionStateFactory>();

            bool mockDeviceCommissioning = FeatureToggle.Instance["MockDeviceCommissioning"];

            // The toggle is read only once, while Load runs, so changing it afterwards has no
            // effect on a container that is already built.
            bool replaceUploadBySaveToDisk = FeatureToggle.Instance["ReplaceCommissioningUploadBySaveToDisk"];
            // When the toggle is off, this module registers no IDownloadOperation at all.
            if (replaceUploadBySaveToDisk)
            {
                // With the toggle on, every IDownloadOperation consumer gets
                // DownloadOperationFake, whose DownloadAsync reports OK without sending the stream
                // anywhere.
                builder.RegisterType<DownloadOperationFake>().As<IDownloadOperation>();
            }
            builder.RegisterType<ClearAppDataStepFactory>().As<IClearAppDataStepFactory>();
            builder.RegisterType<AskForPasswordStepFactory>().As<IAskForPasswordStepFactory>();
            builder.RegisterType<ResetUserPasswordStepFactory>().As<IResetUserPasswordStepFactory>();
            builder.RegisterType<ResetCommissioningStateStepFactory>().As<IResetCommissioningStateStepFactory>();
            builder.RegisterType<ProjectIntegrityStepFactory>().As<IProjectIntegrityStepFactory>();
            builder.RegisterType<FirmwareUpdateStepFactory>().As<IFirmwareUpdateStepFactory>();
            builder.RegisterType<GetFirmwareStepFactory>().As<IGetFirmwareStepFactory>();
            builder.RegisterType<WaitForMaintenanceStepFactory>().As<IWaitForMaintenanceStepFactory>();
            builder.RegisterType<CriticalCommissioningSectionStepFactory>().As<ICriticalCommissioningSectionStepFactory>();
            builder.RegisterType<DeviceProjectFetcherStepFactory>().As<IDeviceProjectFetcherStepFactory>();
            builder.RegisterType<DeviceCommissioningProgressWeightingFactory>()
                .As<IDeviceCommissioningProgressWeightingFactory>();
            builder.RegisterType<SkipUploadStepFactory>().As<ISkipUploadStepFactory>();

            builder.RegisterType<CommissioningEnforcement>().As<ICommissioningEnforcement>().SingleInstance();
            // One CriticalCommissioningSection instance serves both ICriticalCommissioningSection
            // and ICommissioningViewLock, so entering the section and checking the lock see the
            // same state. MultiDeviceCommissioningViewLock further down also registers as
            // ICommissioningViewLock. A plain resolve of that interface returns the later one,
            // while IEnumerable<ICommissioningViewLock> returns both single instances.
            builder.RegisterType<CriticalCommissioningSection>()
                .As<ICriticalCommissioningSection>().As<ICommissioningViewLock>().SingleInstance();
            builder.RegisterType<CriticalCommissioningSectionDisposal>().As<ICriticalCommissioningSectionDisposal>();
            builder.RegisterType<ConfigurableCommissioningComponentViewModel>()
                .As<IConfigurableCommissioningComponentViewModel>();
            builder.RegisterType<QueueHandler>().As<IQueueHandler>();
            // Every IQueueHandler resolve returns
            // QueueHandlerMultiDeviceCommissioningViewLockDecorator wrapped around a new
            // QueueHandler. Autofac passes the inner handler to the decorator through its
            // IQueueHandler constructor parameter, so consumers never receive the undecorated
            // QueueHandler through the interface.
            builder.RegisterDecorator<QueueHandlerMultiDeviceCommissioningViewLockDecorator, IQueueHandler>();
            builder.RegisterType<MultiDeviceCommissioningViewLock>().As<IMultiDeviceCommissioningViewLock>().As<ICommissioningViewLock>()
                .SingleInstance();

            builder.RegisterType<EditConfigurationEstimationSettingsViewModel>().As<IEditConfigurationEstimationSettingsViewModel>();
            builder.RegisterType<EditConfigurationEstimationSettingsViewModel.ComponentEstimationSettings>().As<IComponentEstimationSettings>();
            builder.RegisterType<CleanMembershipPreventer>().As<ICleanMembershipPeventer>();

            // Both commissioning operations are also registered as ICommissioningOperation. A
            // plain resolve of that interface returns NoDownloadCommissioningOperation, the later
            // registration, and IEnumerable<ICommissioningOperation> returns both in registration
            // order.
            builder.RegisterType<DownloadCommissioningOperation>().As<IDownloadCommissioningOperation>().As<ICommissioningOperation>();
            builder.RegisterType<NoDownloadCommissioningOperation>().As<INoDownloadCommissioningOperation>().As<ICommissioningOperation>();
            builder.RegisterType<ProjectStreamingService>().As<IProjectStreamingService>();
            builder.RegisterType<ProjectFilter>().As<IProjectFilter>();
            builder.RegisterType<DeviceBackupAvailabilityService>().As<IDeviceBackupAvailabilityService>();

            builder.RegisterType<CommissioningCryptoService>().As<ICommissioningCryptoService>();
            builder.RegisterType<DeviceProjectDownloadService>().As<IDeviceProjectDownloadService>();
            // IServiceObject here is the ConfigurationServiceClient contract chosen by the using
            // alias at the top. The model is created per dependency, so each resolve gives a new
            // snapshot model.
            builder.RegisterType<CommissioningSnapshotModel>().As<ICommissioningSnapshotModel>().As<IServiceObject>();
            builder.RegisterType<CommissioningSnapshotModelParser>()
                .As<IEntityParser>()
                .WithMetadata<ParserMetaData>(
                    m =>
                    {
                        // Same metadata scheme as the device commissioning state parser: consumers
                        // that filter IEntityParser by Category find this parser for
                        // EntityType.CommissioningSnapshot.
                        m.For(s => s.Category, EntityType.CommissioningSnapshot);
                        m.For(s => s.Model, typeof(CommissioningSnapshotModel));
                    }
                );

            // One registration is exposed as three interfaces, so consumers asking for additional
            // unpair or delete-devices operations receive a RemoveSnapshotOperation. Without
            // SingleInstance, each of these resolves creates a separate object.
            builder.RegisterType<RemoveSnapshotOperation>()
                .As<IRemoveSnapshotOperation>()
                .As<IAdditionalUnpairDeviceOperation>()
                .As<IAdditionalDeleteDevicesOperation>();

            RegisterDualTecTypes(builder);
            RegisterCommissioningGroupProgress(builder);
        }

        /// <summary>
        /// Registers the progress-group types. The provider factory and the component configuration
        /// progress handler are single instances, and the rest are created per dependency.
        /// </summary>
        private static void RegisterCommissioningGroupProgress(ContainerBuilder builder)
        {
            builder.RegisterType<CommissioningProgressProviderFactory>().As<ICommissioningProgressProviderFactory>().SingleInstance();
            builder.RegisterType<ConfigurationProgressGroupHandler>().As<IConfigurationProgressGroupHandler>();
            // Registering the handler as IStartable makes Autofac create it and call Start when
            // the container is built. SingleInstance ensures that the started object is the same
            // one handed out as IComponentConfigurationProgressHandler.
            builder.RegisterType<ComponentConfigurationProgressHandler>().As<IComponentConfigurationProgressHandler>().As<IStartable>()
                .SingleInstance();
            builder.RegisterType<DefaultProgressCalculator>().As<IDefaultProgressCalculator>();
            builder.RegisterType<CommissioningProgressProvider>().As<ICommissioningProgressProvider>();
            builder.RegisterType<ProgressGroupFactory>().As<IProgressGroupFactory>();
            builder.RegisterType<CommissioningProgressGroup>().As<IProgressGroup>();
        }

        /// <summary>
        /// Registers the DualTec view models, services, navigation helper and detach dialog, all
        /// with the default per-dependency lifetime.
        /// </summary>
        private static void RegisterDualTecTypes(ContainerBuilder builder)
        {
            // Key 2 sits alongside key 1, which Load uses for
            // ConfigurableCommissioningOperationViewModel, so the int key decides between the
            // standard and the DualTec configurable operation view model.
            builder.RegisterType<DualTecConfigurableCommissioningOperationViewModel>().Keyed<Interfaces.ICommissioningItemViewModel>(2);
            builder.RegisterType<DualTecConfigurableCommissioningComponentViewModel>().As<IDualTecConfigurableCommissioningComponentViewModel>();
            builder.RegisterType<DualTecConfigurableCommissioningOperationViewModel.ConfigurableCommissioningDualTecComponentViewModelFactory>().As<IConfigurableCommissioningDualTecComponentViewModelFactory>();
            builder.RegisterType<DualTecConfigurationInformationService>().As<IDuaTecConfigurationInformationService>();
            builder.RegisterType<LocatableItemNavigationHelper>().As<DualTec.Interfaces.ILocatableItemNavigationHelper>();
            // The dialog can only be resolved by name, as a System.Windows.Window under the string
            // DualTecDetachDialog. Each resolve creates a new window, which matters because a
            // closed WPF window cannot be shown again.
            builder.RegisterType<DualTecDetachDialog>().Named<System.Windows.Window>(nameof(DualTecDetachDialog));
            builder.RegisterType<DualTecDetachDialogViewModel>().As<DualTec.Interfaces.IDualTecDetachDialogViewModel>();
            builder.RegisterType<DualTecCommissioningNotificationHandler>().As<DualTec.Services.IDualTecCommissioningNotificationHandler>();
        }

        /// <summary>
        /// Registers the hash-based merge pipeline: backup and snapshot steps, hashing, comparison,
        /// patching, conflict handling, keyed persistence handlers and cleanup services.
        /// RegisterDataMergerServices and RegisterMergeAssociationServices are called partway
        /// through.
        /// </summary>
        private static void RegisterHashBasedMergeServices(ContainerBuilder builder)
        {
            builder.RegisterType<BackupIdentifierStepFactory>().As<IBackupIdentifierStepFactory>();
            builder.RegisterType<BackupIdentifierStep>().As<Models.Backup.IBackupIdentifierStep>();
            // The backup decision dialog is registered only under the name IBackupIdentifierStep,
            // which nameof produces. An unnamed IDecisionDialog resolves to
            // DecisionController.DecisionDialog further down, so neither dialog replaces the
            // other.
            builder.RegisterType<BackupIdentifierStep.BackupDecisionDialog>()
                .Named<IDecisionDialog>(nameof(Models.Backup.IBackupIdentifierStep));
            builder.RegisterType<CommissioningUploadGuidCheck>().As<Models.Backup.ICommissioningUploadGuidCheck>();
            builder.RegisterType<DeviceStreamProvider>().As<IDeviceStreamProvider>();
            // Dictionary<Type, object> is registered as itself with no lifetime set, so each
            // consumer receives its own new dictionary rather than a shared one.
            builder.RegisterType<Dictionary<Type, object>>();
            // CommissioningContext is a container-wide single instance, so data one step places in
            // it stays visible to later steps, and to later runs unless it is cleared, until the
            // container is disposed.
            builder.RegisterType<CommissioningContext>().As<ICommissioningContext>().SingleInstance();
            builder.RegisterType<HashBasedDataMergeControllerStepFactory>().As<IHashBasedDataMergeControllerStepFactory>();
            builder.RegisterType<CommissioningSnapshotPersistenceStepFactory>().As<ICommissioningSnapshotPersistenceStepFactory>();
            builder.RegisterType<AddSnapshotGuidFileToZipStepFactory>().As<IAddSnapshotGuidFileToZipStepFactory>();
            builder.RegisterType<UpdateCommissioningSnapshotGuidFactory>().As<IUpdateCommissioningSnapshotGuidFactory>();
            builder.RegisterType<CommissioningUploadGuidStepFactory>().As<ICommissioningUploadGuidStepFactory>();
            builder.RegisterType<PersistCommissioningChangesStepFactory>().As<IPersistCommissioningChangesStepFactory>();

            builder.RegisterType<MergeController>().As<IMergeController>();
            // A single snapshot GUID holder is shared by every step and service that takes
            // ICommissioningSnapshotGuid.
            builder.RegisterType<CommissioningSnapshotGuid>().As<ICommissioningSnapshotGuid>().SingleInstance();

            builder.RegisterType<ProjectZipCollector>().As<IProjectZipCollector>();
            builder.RegisterType<CommissioningDataPreparationService>().As<ICommissioningDataPreparationService>();

            builder.RegisterType<ProjectVersionCheck>().As<IProjectVersionCheck>();

            builder.RegisterType<HashTableCollector>().As<IHashTableCollector>();

            builder.RegisterType<CommissioningHashComparer>().As<ICommissioningHashComparer>();
            builder.RegisterType<ContentComparer>().As<IContentComparer>();
            builder.RegisterType<SystemDataEvaluationFactory>().As<ISystemDataEvaluationFactory>();
            builder.RegisterType<SystemDataEvaluation>().As<ISystemDataEvaluation>();

            // ObvobexSystemData is the system-data service that PropertyBlackLists depends on through
            // its nested interface.
            builder.RegisterType<ObvobexSystemData>().As<PropertyBlackLists.ISystemDataService>();
            builder.RegisterType<PropertyBlackLists>().As<IPropertyBlackListService>();

            builder.RegisterType<ProjectPatchingStep>().As<IProjectPatchingStep>();

            // PreserveExistingDefaults keeps any IDecisionController registered earlier as the
            // default, and this registration then appears only in IEnumerable resolves. When
            // nothing was registered before, this single-instance controller becomes the default.
            builder.RegisterType<DecisionController>().PreserveExistingDefaults().As<IDecisionController>().SingleInstance();
            builder.RegisterType<DecisionController.DecisionDialog>().As<IDecisionDialog>();

            builder.RegisterType<PriorityBasedEntityMergeRefereeService>().As<IPriorityBasedEntityMergeRefereeService>();

            builder.RegisterType<ConflictingEntityProvider>().As<IConflictingEntityProvider>();
            builder.RegisterType<DeadDatapointReferenceCleaner>().As<IDeadDatapointReferenceCleaner>();
            builder.RegisterType<DatapointReferenceFunctionChangeDetector>().As<IDatapointReferenceFunctionChangeDetector>();
            builder.RegisterType<PrioritizationHandler>().As<IPrioritizationHandler>();
            builder.RegisterType<PrioritizedDataPatcher>().As<IPrioritizedDataPatcher>();

            builder.RegisterType<ChangeAnalysis>().As<IChangeAnalysis>();
            builder.RegisterType<ActionFactory>().As<IActionFactory>();
            builder.RegisterType<EntryPatcher>().As<IEntryPatcher>();
            builder.RegisterType<XPathService>().As<IXPathService>();

            builder.RegisterType<PrioritizedXPathService>().As<IPrioritizedXPathService>();
            builder.RegisterType<PrioritizedXPathService.PrioritizedXPaths>().As<IPrioritizedXPaths>();
            builder.RegisterType<PrioritizedDataPatcher>().As<IPrioritizedDataPatcher>();

            builder.RegisterType<DualTecArtifactsEncryptionService>().As<IDualTecArtifactsEncryptionService>();
            builder.RegisterType<DualTecArtifactsMergeService>().As<IDualTecArtifactsMergeService>();
            builder.RegisterType<DualTecCommissioningMode>().As<IDualTecCommissioningMode>();
            builder.RegisterType<ConflictHandler>().As<IConflictHandler>();

            RegisterDataMergerServices(builder);

            // Persistence handlers are keyed by ActionType. UpdateBin and Update share
            // UpdateEntityHandler, and ResolveKeyed with an action type not listed here finds no
            // handler.
            builder.RegisterType<UpdateEntityHandler>().Keyed<IMergePersistenceHandler>(ActionType.UpdateBin);
            builder.RegisterType<UpdateEntityHandler>().Keyed<IMergePersistenceHandler>(ActionType.Update);
            builder.RegisterType<AddEntityHandler>().Keyed<IMergePersistenceHandler>(ActionType.AddEntity);
            builder.RegisterType<DeleteEntityHandler>().Keyed<IMergePersistenceHandler>(ActionType.DeleteEntity);
            builder.RegisterType<AddAssocHandler>().Keyed<IMergePersistenceHandler>(ActionType.AddAssoc);
            builder.RegisterType<DeleteAssocHandler>().Keyed<IMergePersistenceHandler>(ActionType.DeleteAssoc);

            // ChannelViewAssocQualifier answers two keys, ChannelViews and ChannelNode.
            // ResolveKeyed with any other QualifiedName finds no keyed registration and does not
            // fall back to the unkeyed DefaultAssocQualifier, so a caller that needs the default
            // must request the unkeyed service.
            builder.RegisterType<ChannelViewAssocQualifier>().Keyed<IAssocQualifier>(QualifiedName.ChannelViews);
            builder.RegisterType<ChannelViewAssocQualifier>().Keyed<IAssocQualifier>(QualifiedName.ChannelNode);
            builder.RegisterType<DefaultAssocQualifier>().As<IAssocQualifier>();

            builder.RegisterType<CommissioningHashService>().As<ICommissioningHashService>();
            // HashTable is per dependency, so each resolve of IHashTable gives a separate table
            // object.
            builder.RegisterType<HashTable>().As<IHashTable>();

            builder.RegisterType<ChannelMergeActionPatcher>().As<IChannelMergeActionPatcher>();
            builder.RegisterType<ChannelMergeActionReferee>().As<IChannelMergeActionReferee>();
            builder.RegisterType<ChannelMergeActionRefereeService>().As<IChannelMergeActionRefereeService>();
            builder.RegisterType<ChannelMetaDataService>().As<IChannelMetadataService>();
            builder.RegisterType<TransferService>().As<ITransferService>();

            // EntityHasher is a single instance, so the dependencies it receives when it is first
            // resolved stay in use for the container's lifetime.
            builder.RegisterType<EntityHasher>().As<IEntityHasher>().SingleInstance();
            // Both blacklist types are registered as IHashPropertyBlacklist.
            // IEnumerable<IHashPropertyBlacklist> yields TimeBasedProperties and then
            // OtherPropertiesToIgnore, while a single resolve returns only
            // OtherPropertiesToIgnore.
            builder.RegisterType<TimeBasedProperties>().As<IHashPropertyBlacklist>();
            builder.RegisterType<OtherPropertiesToIgnore>().As<IHashPropertyBlacklist>();

            builder.RegisterType<Sha256Hasher>().As<ISha256EntityHasher>();
            builder.RegisterType<XmlContentTransfer>().As<IXmlContentTransfer>();
            builder.RegisterType<MissingContentPatcherService>().As<ITemplatePatcherService>();
            builder.RegisterType<XmlPathTable>().As<IXmlPathTable>();
            builder.RegisterType<GdsSystemDataPathService>().As<IGdsSystemDataPathService>();
            builder.RegisterType<ZipEntries>().As<IEntries>();
            builder.RegisterType<ZipEntries.Entry>().As<IEntry>();
            builder.RegisterType<Key>().As<IKey>();
            builder.RegisterType<KeyFactory>().As<IKeyFactory>();
            builder.RegisterType<HashTableUpdater>().As<IHashTableUpdater>();

            // UserValidator is the IValidator registered here, and it is a single instance, so the
            // validator's messages and state are shared by all its consumers.
            builder.RegisterType<UserValidator>().As<IValidator>().SingleInstance();

            RegisterMergeAssociationServices(builder);

            builder.RegisterType<EntityLifetimeService>().As<IEntityLifetimeService>();

            builder.RegisterType<DatapointRefCleanupService>().As<IDatapointRefCleanupService>();
            builder.RegisterType<ChannelSceneCleanupService>().As<IChannelSceneCleanupService>();
            builder.RegisterType<SceneChannelCleanupService>().As<ISceneChannelCleanupService>();
            builder.RegisterType<ParentFunctionDeletedIdentifier>().As<IParentFunctionDeletedIdentifier>();
            builder.RegisterType<EntriesServiceFactory>().As<IEntriesServiceFactory>();

            builder.RegisterType<BinaryFileCryptographyService>().As<IBinaryFileCryptographyService>();

            builder.RegisterType<FunctionTimerCleanupService>().As<IFunctionTimerCleanupService>();
            builder.RegisterType<MergedFunctionTimerProvider>().As<IMergedFunctionTimerProvider>();
            builder.RegisterType<TimerConfigurationCleanup>().As<ITimerConfigurationCleanup>();
        }

        /// <summary>
        /// Registers association identity, comparison, snapshot, conflict, sorting and end-check
        /// services. Only the two association violation types use keys.
        /// </summary>
        private static void RegisterMergeAssociationServices(ContainerBuilder builder)
        {
            builder.RegisterType<AssociationIdentity>().As<IAssociationIdentity>();
            builder.RegisterType<AssociationIdentityFactory>().As<IAssociationIdentityFactory>();
            builder.RegisterType<AssociationModificationFactory>().As<IAssociationModificationFactory>();
            builder.RegisterType<EntryComparer>().As<IEntryComparer>();
            builder.RegisterType<EntryComparer.SnapshotFactory>().As<ISnapshotFactory>();

            builder.RegisterType<SnapshotPersistenceService>().As<ISnapshotPersistenceService>();
            builder.RegisterType<ObvobexProjectStreamPatcher>().As<IObvobexProjectStreamPatcher>();

            builder.RegisterType<AssociationConflictService>().As<IAssociationConflictService>();
            builder.RegisterType<AssociationRule>().As<IAssociationRule>();
            builder.RegisterType<SnapshotService>().As<IAssociationSnapshotService>();
            builder.RegisterType<SnapshotServiceFactory>().As<ISnapshotServiceFactory>();
            builder.RegisterType<AssociationConflictHandler>().As<IAssociationConflictHandler>();
            // The violations use the same QualifiedName keys as the association qualifiers:
            // ChannelViews maps to the location violation and ChannelNode to the trade violation.
            // No unkeyed IAssociationViolation is registered, so only keyed resolves find them.
            builder.RegisterType<AssociationLocationViolation>().Keyed<IAssociationViolation>(QualifiedName.ChannelViews);
            builder.RegisterType<AssociationTradeViolation>().Keyed<IAssociationViolation>(QualifiedName.ChannelNode);
            builder.RegisterType<KeepObvobexAssociationsHandler>().As<IKeepObvobexAssociationsHandler>();
            builder.RegisterType<KeepGdsAssociationsHandler>().As<IKeepGdsAssociationsHandler>();
            builder.RegisterType<LocatableSortedChildrenFactory>().As<ILocatableSortedChildrenFactory>();
            builder.RegisterType<SortingSnapshotServiceFactory>().As<ISortingSnapshotServiceFactory>();
            builder.RegisterType<AssociationFilterService>().As<IAssociationFilterService>();
            builder.RegisterType<AssocEntryRemover>().As<IAssocEntryRemover>();

            builder.RegisterType<LocationChannelViewEndCheck>().As<IAssociationEndCheck>();
            builder.RegisterType<AssociationMergePreventer>().As<IAssociationMergePreventer>();

            builder.RegisterType<AssociationEndVerification>().As<IAssociationEndVerification>();
        }

        /// <summary>
        /// Registers the data merger, its shared scope, the merge operations and one merge
        /// qualifier per ActionType.
        /// </summary>
        private static void RegisterDataMergerServices(ContainerBuilder builder)
        {
            builder.RegisterType<DataMerger>().As<IDataMerger>();
            // As<IExecutionScope, IRuntimeScope> combined with SingleInstance gives one
            // DataMergerScope object for both interfaces, so state written through one interface
            // is seen through the other for the container's lifetime.
            builder.RegisterType<DataMergerScope>().As<IExecutionScope, IRuntimeScope>().SingleInstance();
            builder.RegisterType<DataMergeService>().As<IDataMergeService>();
            builder.RegisterType<MergeOperationFactory>().As<IMergeOperationFactory>();
            builder.RegisterType<MergeOperation>().As<IMergeOperation>();
            builder.RegisterType<MergeQualification>().As<IMergeQualification>();
            // Merge qualifiers are keyed by ActionType. Unlike the persistence handlers, UpdateBin
            // and Update use different qualifiers: the bin qualifier and the entity qualifier.
            builder.RegisterType<AddEntityQualifier>().Keyed<IMergeQualifier>(ActionType.AddEntity);
            builder.RegisterType<UpdateEntityQualifier>().Keyed<IMergeQualifier>(ActionType.Update);
            // For example, ResolveKeyed<IMergeQualifier>(ActionType.UpdateBin) returns
            // UpdateBinQualifier, while
            // ResolveKeyed<IMergePersistenceHandler>(ActionType.UpdateBin) returns
            // UpdateEntityHandler.
            builder.RegisterType<UpdateBinQualifier>().Keyed<IMergeQualifier>(ActionType.UpdateBin);
            builder.RegisterType<DeleteEntityQualifier>().Keyed<IMergeQualifier>(ActionType.DeleteEntity);
            builder.RegisterType<AddAssociationQualifier>().Keyed<IMergeQualifier>(ActionType.AddAssoc);
            builder.RegisterType<DeleteAssociationQualifier>().Keyed<IMergeQualifier>(ActionType.DeleteAssoc);
            builder.RegisterType<EntityCreationService>().As<IEntityCreationService>();
            builder.RegisterType<WhiteListService>().As<IWhiteListService>();
            builder.RegisterType<DefaultAssocQualifier>().As<IAssocQualifier>();
        }

        /// <summary>
        /// IDownloadOperation bound only when the ReplaceCommissioningUploadBySaveToDisk toggle is
        /// on. It takes a save-file dialog factory through its constructor.
        /// </summary>
        internal class DownloadOperationFake : IDownloadOperation
        {
            private readonly Func<ISaveFileDialog> createSaveFileDialog;

            /// <summary>
            /// Autofac supplies Func&lt;ISaveFileDialog&gt; as a factory that resolves a new dialog
            /// on each call, provided ISaveFileDialog is registered in the container.
            /// </summary>
            public DownloadOperationFake(Func<ISaveFileDialog> createSaveFileDialog)
            {
                this.createSaveFileDialog = createSaveFileDialog;
            }

            /// <summary>
            /// Returns an already completed OK HttpClientResult. The model, inputStream,
            /// applicationDataReset, uploadSettings and cancellationToken are not read, so nothing
            /// is sent and a cancelled token does not cancel the call.
            /// </summary>
            public async Task<HttpClientResult> DownloadAsync(IPhysicalDeviceModel model, Stream inputStream,
                bool applicationDataReset, CancellationToken cancellationToken, bool uploadSettings = false)
            {
                return await Task.FromResult(new HttpClientResult(Universal.Http.ErrorLevel.OK, $"Fake success: {Universal.Http.ErrorLevel.OK}"));
            }

            string ShowDialog()
            {
                ISaveFileDialog dialog = createSaveFileDialog();

                if (dialog.ShowDialog() == true)
                {
                    return dialog.FileName;
                }

                return null;
            }
        }

        /// <summary>
        /// IValidator that reports one fixed error once Validate has run. Before the first
        /// Validate, Messages is empty and HasError returns false; afterwards exactly one Error
        /// message is present.
        /// </summary>
        internal class ValidatorFake: IValidator
        {
            readonly SelsatiaObservableCollection<ValidationMessage> messages = new SelsatiaObservableCollection<ValidationMessage>();

            public IObservableCollection<ValidationMessage> Messages => messages;

            public void Validate()
            {
                // Clearing first keeps the count at one however often Validate runs, so HasError
                // stays true after every call.
                messages.Clear();
                messages.Add(new ValidationMessage(
                    "comissioning mod reg",
                    Contracts.Validation.ErrorLevel.Error,
                    "this is a fake",
                    () => { }
                ));
            }

            /// <summary>
            /// Returns true for both values of isSyriTro.
            /// </summary>
            public bool CanValidate(bool isSyriTro)
            {
                return true;
            }

            public bool HasError()
            {
                return messages.Count > 0;
            }
        }

        /// <summary>
        /// Each ValidateAsync call returns a new one-element list holding an Error message, and
        /// HasError returns true whether or not validation has run.
        /// </summary>
        internal class ValidatorAsyncFake: IValidatorAsync
        {
            public Task<IEnumerable<ValidationMessage>> ValidateAsync()
            {
                return Task.FromResult(new List<ValidationMessage>{ new ValidationMessage(
                    "com mod reg",
                    Contracts.Validation.ErrorLevel.Error,
                    "this is a test for the open proj validation",
                    () => { }
                )} as IEnumerable<ValidationMessage>);
            }

            public bool HasError()
            {
                return true;
            }
        }

        /// <summary>
        /// Both methods hand back the same ValidationResult, built from an empty message array, on
        /// every call. The executeDeviceSpecificValiators flag is ignored.
        /// </summary>
        internal class ValidationServiceFake: IValidationService
        {

            /// <summary>
            /// Created once per fake instance and returned unchanged by both methods as an already
            /// completed task.
            /// </summary>
            private readonly IValidationResult result = new ValidationServiceLogic.ValidationResult(new ValidationMessage[0]);

            public Task<IValidationResult> ValidateAsync(bool executeDeviceSpecificValiators = true)
            {
                return Task.FromResult(result);
            }

            public Task<IValidationResult> ValidateInternal()
            {
                return Task.FromResult(result);
            }

        }

        /// <summary>
        /// Each Create call returns a new Step built from a delegate that delays for 5000
        /// milliseconds and a delegate that produces a Success Result.
        /// </summary>
        internal class ExportProjectToDeviceOperationStepFactoryFake: IExportProjectToDeviceOperationStepFactory
        {
            public IStep Create()
            {
                return new Step(() => Task.Delay(5000), () => new Result{ Status = ResultLevel.Success});
            }
        }

        internal class UploadCommissioningStreamStepFactoryFake: IUploadCommissioningStreamStepFactory
        {
            /// <summary>
            /// The createDataPackage argument is not read, so the returned step does not depend on
            /// the package step. Create and CreateSkipUpload return equivalent steps, each with a
            /// completed task and a Success Result.
            /// </summary>
            public IStep Create(IStep<Stream> createDataPackage)
            {
                return new Step(
                    () => Task.CompletedTask,
                    () => new Result{ Status = ResultLevel.Success}
                );
            }

            public IStep CreateSkipUpload()
            {
                return new Step(
                    () => Task.CompletedTask,
                    () => new Result{ Status = ResultLevel.Success}
                );
            }
        }

        internal class UploadDeviceSettingsStepFactoryFake : IUploadDeviceSettingsStepFactory
        {
            /// <summary>
            /// Returns a new Step on each call, with an already completed task and a Success
            /// Result.
            /// </summary>
            public IStep Create()
            {
                return new Step(() => Task.CompletedTask, () => new Result { Status = ResultLevel.Success });
            }
        }
    }
}
