/*
 * Builds the Autofac wiring for the core user interface: CoreUiModuleRegistry.Load registers
 * CoreUiModule, calls one private helper per feature area (users, reports, buildings, projects,
 * parameters, components, data points, navigation and more), then adds a few shared registrations
 * of its own. Each helper adds registrations to the same ContainerBuilder and resolves nothing at
 * that point; objects are built on resolve, apart from IStartable components, which Autofac starts
 * when the container is built. Call order matters where several components serve one service: a
 * plain resolve returns the last one registered, while an IEnumerable resolve returns all of them
 * in registration order. Lifetimes are set per component: SingleInstance shares one object,
 * ExternallyOwned leaves disposal to callers, and a Named registration without an As clause is
 * reachable only by its key.
 */
using System;
using Autofac;
using Autofac.Core;
using Autofac.Features.AttributeFilters;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
using Selsatia.Sollemex.Core.Contracts.ChangeIcon;
using Selsatia.Sollemex.Core.Contracts.ChangeLog;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.ComponentConnection;
using Selsatia.Sollemex.Core.Contracts.CopyPaste;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
using Selsatia.Sollemex.Core.Contracts.Images;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Core.Contracts.ScanCertificate;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Core.Contracts.UndoRedo;
using Selsatia.Sollemex.Core.Contracts.Location;
using Selsatia.Sollemex.Core.Contracts.User.ViewModel;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Contracts.ViewModel;
using Selsatia.Sollemex.Core.Contracts.ViewModelIncarnation;
using Selsatia.Sollemex.Core.Ui.Assistant;
using Selsatia.Sollemex.Core.Ui.Assistant.Steps.User;
using Selsatia.Sollemex.Core.Ui.AddressInformation;
using Selsatia.Sollemex.Core.Ui.Buildings;
using Selsatia.Sollemex.Core.Ui.Buildings.CopyPaste;
using Selsatia.Sollemex.Core.Ui.Buildings.Reordering;
using Selsatia.Sollemex.Core.Ui.Channels;
using Selsatia.Sollemex.Core.Ui.ChannelviewSelection;
using Selsatia.Sollemex.Core.Ui.ChangeIcon;
using Selsatia.Sollemex.Core.Ui.ChangeLog;
using Selsatia.Sollemex.Core.Ui.Common;
using Selsatia.Sollemex.Core.Ui.Components;
using Selsatia.Sollemex.Core.Ui.Components.Slots;
using Selsatia.Sollemex.Core.Ui.ComponentConnection.Services;
using Selsatia.Sollemex.Core.Ui.ComponentConnection.ViewModels;
using Selsatia.Sollemex.Core.Ui.CommissioningPopup;
using Selsatia.Sollemex.Core.Ui.Dialogs;
using Selsatia.Sollemex.Core.Ui.DataPoints;
using Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels;
using Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.DeviceDataPoints;
using Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.InternalDataPoints;
using Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.ProjectDeviceStatus;
using Selsatia.Sollemex.Core.Ui.DataPoints.Views;
using Selsatia.Sollemex.Core.Ui.DataPoints.ViewProviders;
using Selsatia.Sollemex.Core.Ui.Device;
using Selsatia.Sollemex.Core.Ui.Eventing;
using Selsatia.Sollemex.Core.Ui.Firmware;
using Selsatia.Sollemex.Core.Ui.GeneralUpdates;
using Selsatia.Sollemex.Core.Ui.Icons;
using Selsatia.Sollemex.Core.Ui.Interfaces;
using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;
using Selsatia.Sollemex.Core.Ui.Interfaces.ChangeLog;
using Selsatia.Sollemex.Core.Ui.Interfaces.Channels;
using Selsatia.Sollemex.Core.Ui.Interfaces.Common;
using Selsatia.Sollemex.Core.Ui.Interfaces.Components;
using Selsatia.Sollemex.Core.Ui.Interfaces.CopyPaste;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using Selsatia.Sollemex.Core.Ui.Interfaces.Dialogs;
using Selsatia.Sollemex.Core.Ui.Interfaces.Project;
using Selsatia.Sollemex.Core.Ui.Interfaces.Service;
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
using Selsatia.Sollemex.Core.Ui.Licensing;
using Selsatia.Sollemex.Core.Ui.Location;
using Selsatia.Sollemex.Core.Ui.Navigation;
using Selsatia.Sollemex.Core.Ui.Parameter;
using Selsatia.Sollemex.Core.Ui.Parameter.Models;
using Selsatia.Sollemex.Core.Ui.Parameter.ViewModels;
using Selsatia.Sollemex.Core.Ui.Parameter.Views;
using Selsatia.Sollemex.Core.Ui.Project;
using Selsatia.Sollemex.Core.Ui.Project.Import;
using Selsatia.Sollemex.Core.Ui.Project.Management;
using Selsatia.Sollemex.Core.Ui.Project.OldProject;
using Selsatia.Sollemex.Core.Ui.RemoteAccess;
using Selsatia.Sollemex.Core.Ui.Reports;
using Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources;
using Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources.Factories;
using Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources.Factories.BuildingsAndDevices;
using Selsatia.Sollemex.Core.Ui.Releases;
using Selsatia.Sollemex.Core.Ui.ScanCertificate;
using Selsatia.Sollemex.Core.Ui.Service;
using Selsatia.Sollemex.Core.Ui.SmartHomeApp;
using Selsatia.Sollemex.Core.Ui.Trade;
using Selsatia.Sollemex.Core.Ui.UndoRedo;
using Selsatia.Sollemex.Core.Ui.User;
using Selsatia.Sollemex.Core.Ui.User.ViewModel;
using Selsatia.Sollemex.Core.Ui.ViewModel;
using Selsatia.Sollemex.Core.Ui.ViewModels;
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using DeviceIconReceiver = Selsatia.Sollemex.Core.Ui.Icons.DeviceIconReceiver;
using ILocatedItemsListViewModel = Selsatia.Sollemex.Core.Contracts.ILocatedItemsListViewModel;
using IViewController = Selsatia.Sollemex.Core.Contracts.IViewController;
using UserTileViewModel = Selsatia.Sollemex.Core.Ui.User.UserTileViewModel;
using IGeneralProjectSettingsViewModel = Selsatia.Sollemex.Core.Ui.Project.IGeneralProjectSettingsViewModel;

namespace Selsatia.Sollemex.Core.Ui
{
    /// <summary>
    /// Autofac module: registering it with a ContainerBuilder makes Autofac call Load with that
    /// builder, and every registration below ends up in the resulting container.
    /// </summary>
    public class CoreUiModuleRegistry : Module
    {
        /// <summary>
        /// Fills the builder in three stages: CoreUiModule itself, then the feature helpers in a
        /// fixed order, then shared registrations. The last stage runs after all helpers, so its
        /// registrations become the default for any service a helper also registered. For example,
        /// IViewConfiguration is served by UserViewConfiguration from LoadUserTypes and by
        /// BuildingAndDevicesViewConfiguration further down, and a plain resolve returns the
        /// latter.
        /// </summary>
        protected override void Load(ContainerBuilder containerBuilder)
        {
            // Registered as its own type only, with the default per-dependency lifetime, so each
            // resolve of CoreUiModule builds a new object.
            containerBuilder.RegisterType<CoreUiModule>();

            // The helper order fixes the registration order. Where two helpers register the same
            // service, the later helper wins a plain resolve. LoadNavigationTypes registers
            // QuickNavigationBackViewModel after the tile view models from LoadUserTypes,
            // LoadSmartHomeAppTypes and LoadPrintTypes, so IQuickNavigationItemViewModel resolves
            // to it by default.
            LoadCommonTypes(containerBuilder);
            LoadUserTypes(containerBuilder);
            LoadSmartHomeAppTypes(containerBuilder);
            LoadPrintTypes(containerBuilder);
            LoadBuildingTypes(containerBuilder);
            LoadProjectTypes(containerBuilder);
            LoadParameterTypes(containerBuilder);
            LoadChannelTypes(containerBuilder);
            LoadComponentTypes(containerBuilder);
            LoadDataPointTypes(containerBuilder);
            LoadChangeLogTypes(containerBuilder);
            LoadNavigationTypes(containerBuilder);
            LoadDeviceTypes(containerBuilder);
            LoadDiscoveryTypes(containerBuilder);
            LoadCommissioningStuff(containerBuilder);
            LoadGeneralUpdatesTypes(containerBuilder);
            LoadReportTypes(containerBuilder);
            LoadEventingTypes(containerBuilder);
            LoadImportTypes(containerBuilder);
            LoadLicensingTypes(containerBuilder);
            LoadAssistantType(containerBuilder);
            LoadChangeIconPopUpTypes(containerBuilder);
            // Autofac's base Module.Load registers nothing, so calling it before the shared
            // registrations below does not change which components are defaults.
            base.Load(containerBuilder);

            // Dialogs registered as their own classes with per-dependency lifetime: each resolve
            // creates a new dialog object, and the container disposes it with its lifetime scope
            // if it is IDisposable.
            containerBuilder.RegisterType<CloseDialog>();
            containerBuilder.RegisterType<DefaultCancelDialog>();
            containerBuilder.RegisterType<WorkInProgressDialogViewModel>();
            // Per dependency, so every consumer of IProjectDeviceStatusService gets its own
            // service object.
            containerBuilder.RegisterType<ProjectDeviceStatusService>().As<IProjectDeviceStatusService>();
            containerBuilder.RegisterType<RoomToIconIdConverter>().As<IRoomToIconIdConverter>();
            containerBuilder.RegisterType<TradeDisplayViewModel>().As<ITradeDisplayViewModel>();
            // VisualizationIconResolver and DeviceIconReceiver are shared, so every consumer of
            // their interfaces gets the same object for the container's lifetime.
            // VisualizationElement on the next lines is built anew per resolve.
            containerBuilder.RegisterType<VisualizationIconResolver>().As<IVisualizationIconResolver>().SingleInstance();
            // DeviceIconReceiver here is the Core.Ui.Icons class selected by the using alias at
            // the top of the file, not a same-named type from another imported namespace.
            containerBuilder.RegisterType<DeviceIconReceiver>().As<IDeviceIconReceiver>().SingleInstance();
            containerBuilder.RegisterType<VisualizationElement>().As<IVisualizationElement>();
            containerBuilder.RegisterType<SetCategoryAndTypeService>().As<ISetCategoryAndTypeService>();
            containerBuilder.RegisterType<DeviceErrorCodeLocalizationService>().As<IDeviceErrorCodeLocalizationService>();
            // Registered as the class itself, per dependency and externally owned, while
            // LoadBuildingTypes registers the same class as IBuildingTileContainerViewModel with
            // SingleInstance. These are separate components: resolving the class gives a new
            // object each time, never the shared one behind the interface, and the container
            // disposes neither.
            containerBuilder.RegisterType<BuildingTileContainerViewModel>().ExternallyOwned();
            // One shared BuildingAndDevicesViewConfiguration serves both interfaces.
            // UserViewConfiguration also serves IViewConfiguration, but this registration comes
            // later, so a plain resolve returns this one and an IEnumerable gets both, with the
            // user configuration first.
            containerBuilder.RegisterType<BuildingAndDevicesViewConfiguration>().As<IBuildingAndDevicesViewConfiguration>().As<IViewConfiguration>().SingleInstance();

            // A single container-wide DataPointContainerViewModel, so everything that takes
            // IDataPointContainerViewModel shares one object and its state.
            containerBuilder.RegisterType<DataPointContainerViewModel>()
                .As<IDataPointContainerViewModel>()
                .SingleInstance();

            // Only reachable by name as a SelsatiaWindow; resolving ProcessingView by its class or
            // by another service type finds no registration.
            containerBuilder.RegisterType<ProcessingView>()
                .Named<Sollemex.CustomControls.SelsatiaWindow>(
                    "ProcessingView"
                );
        }

        /// <summary>
        /// The ChangeIcon control factory, content view model and context provider are singletons,
        /// while the content view, control view model and context are new per resolve. Several
        /// controls and contexts can therefore exist at once, and any of them that takes
        /// IChangeIconContentViewModel receives the same instance.
        /// </summary>
        private void LoadChangeIconPopUpTypes(ContainerBuilder builder)
        {
            builder.RegisterType<ChangeIconControlFactory>().As<IChangeIconControlFactory>().SingleInstance();

            // As a SingleInstance, the content view model keeps whatever state it holds for the
            // whole lifetime of the container.
            builder.RegisterType<ChangeIconContentViewModel>()
                .As<IChangeIconContentViewModel>()
                .SingleInstance();
            builder.RegisterType<ChangeIconContent>().As<IChangeIconContent>();

            builder.RegisterType<ChangeIconControlViewModel>().As<IChangeIconControlViewModel>();
            builder.RegisterType<ChangeIconContext>().As<IChangeIconContext>();
            builder.RegisterType<ChangeIconContextProvider>().As<IChangeIconContextProvider>().SingleInstance();
        }

        /// <summary>
        /// The step is keyed by AssistantNames.Steps.User under IAssistantStep, and the view is
        /// keyed by AssistantNames.Views.User under object. A named lookup must use both the
        /// matching constant and the matching service type.
        /// </summary>
        private void LoadAssistantType(ContainerBuilder builder)
        {
            builder.RegisterType<AssistantUserStep>().Named<IAssistantStep>(AssistantNames.Steps.User);

            // Keyed by a literal string rather than an AssistantNames constant, so a
            // ResolveNamed<object> call must use exactly this text.
            builder.RegisterType<AssistantUserContainerView>()
               .Named<object>("AssistantUserContainerView");

            // Registered by class only, so callers resolve AssistantUserContainerViewIncarnator as
            // that concrete type.
            builder.RegisterType<AssistantUserContainerViewIncarnator>();

            builder.RegisterType<AssistantUserView>()
               .Named<object>(AssistantNames.Views.User);

            // The nested view model type is registered by class and is per dependency, so each
            // resolve yields a new one.
            builder.RegisterType<AssistantUserView.AssistantUserViewViewModel>();
        }

        private void LoadCommissioningStuff(ContainerBuilder builder)
        {
            // Open generic registered as itself: resolving ContextFreeViewModelIncarnator<T> for
            // any T closes it on demand. LoadNavigationTypes registers the same open type again
            // under IViewModelIncarnator<>, and the two registrations are separate components.
            builder.RegisterGeneric(typeof(ContextFreeViewModelIncarnator<>));
            // Delegate registration: every resolve of HttpMessageHandler runs this lambda and
            // returns a new WebRequestHandler whose Credentials come from the container's
            // ICredentials. If ICredentials cannot be resolved, resolving HttpMessageHandler
            // throws Autofac's DependencyResolutionException. The handler is not externally owned,
            // so Autofac disposes it when its lifetime scope ends.
            builder.Register(c =>
                {
                    return new System.Net.Http.WebRequestHandler
                    {
                        Credentials = c.Resolve<System.Net.ICredentials>(),
                    };
                })
                .As<System.Net.Http.HttpMessageHandler>();

            // Per-dependency wrapper behind IHttpClientAsync; it receives whatever
            // HttpMessageHandler the container supplies if its constructor asks for one.
            builder.RegisterType<HttpClientAsyncWrapper>().As<IHttpClientAsync>();

            // Binds only the closed pair IPhysicalDeviceModel to IDeviceViewModel; other type
            // arguments of IViewModelCollectionFactory<,> get nothing from this registration.
            builder.RegisterType<ViewModelCollectionFactoryWithMappedObserver<IPhysicalDeviceModel,IDeviceViewModel>>().As<IViewModelCollectionFactory<IPhysicalDeviceModel,IDeviceViewModel>>();

            // Autofac's Module.Load is an empty virtual method, so this call adds no
            // registrations.
            base.Load(builder);
        }

        private void LoadDiscoveryTypes(ContainerBuilder containerBuilder)
        {
            // View and view model are both per dependency, so every resolve creates a new object.
            containerBuilder.RegisterType<SearchButtonViewModel>().As<ISearchButtonViewModel>();
            containerBuilder.RegisterType<SearchButtonUserControl>().As<ISearchButtonUserControl>();
        }

        private void LoadCommonTypes(ContainerBuilder containerBuilder)
        {
            // As<ShellViewModel> names the class itself, which has the same effect as AsSelf; the
            // shell view model is a container singleton.
            containerBuilder.RegisterType<ShellViewModel>().As<ShellViewModel>().SingleInstance();
            // Per dependency, so each resolve creates a new Shell object.
            containerBuilder.RegisterType<Shell>();
            // One ViewController instance serves IViewController, ICommissioningPopUpState and
            // its class (the deactivation handler takes it). The activation handler runs once, when
            // that single instance is first created.
            containerBuilder.RegisterType<ViewController>().AsSelf().As<IViewController>().As<Selsatia.Sollemex.Core.Ui.CommissioningPopup.ICommissioningPopUpState>().SingleInstance()
                .OnActivated(ResolveCommissioningPopupHandler);
            // One IFocusSelectionBuffer instance serves every consumer for the container's
            // lifetime.
            containerBuilder.RegisterType<FocusSelectionBuffer>().As<IFocusSelectionBuffer>().SingleInstance();
            containerBuilder.RegisterType<AboutBoxModel>().As<IAboutBoxModel>();
            containerBuilder.RegisterType<TestControls>();
            containerBuilder.RegisterType<Selsatia.Sollemex.Core.Ui.Common.FeatureToggleList>();
            containerBuilder.RegisterType<Selsatia.Sollemex.Core.Ui.Common.EditConfigurationEstimationSettings>();
            // New per resolve and externally owned: the container never disposes UndoRedoViewModel
            // instances, so whoever resolves one is responsible for disposing it.
            containerBuilder.RegisterType<UndoRedoViewModel>().As<IUndoRedoViewModel>().ExternallyOwned();
            containerBuilder.RegisterType<NotifyDataErrorHandler>().As<INotifyDataErrorHandler>();
            containerBuilder.RegisterType<AboutBoxViewModel>().As<IAboutBoxViewModel>();
            containerBuilder.RegisterType<AboutBox>();
            containerBuilder.RegisterType<LogfilesDialog>();
            // Open generic mapping: resolving IViewModelCreator<A, B> closes ViewModelCreator<A,
            // B> with the same two type arguments, subject to any generic constraints declared on
            // the class.
            containerBuilder.RegisterGeneric(typeof(ViewModelCreator<,>))
                .As(typeof(IViewModelCreator<,>));
            // Settings is registered twice, here as its own class and further down under the key
            // SettingsView as FrameworkElement. They are separate per-dependency components, so
            // Resolve<Settings>() and ResolveNamed<FrameworkElement>("SettingsView") each build
            // their own object.
            containerBuilder.RegisterType<Settings>();
            // Reachable by class here; LoadDataPointTypes adds a separate component serving
            // IDialogBase by default and under the key MessageDialogViewModel.
            containerBuilder.RegisterType<MessageDialogViewModel>();
            // A window keyed by string must be requested with the Window service type;
            // ResolveNamed<object> with the same key finds nothing.
            containerBuilder.RegisterType<MessageDialogWindow>()
               .Named<System.Windows.Window>("MessageDialogWindow");
            // PasswordEnterDialogViewModel and ProjectPasswordEnterDialogViewModel both serve
            // IDialogViewModel<MessageDialogCommand>. A plain resolve of that service returns the
            // project variant registered after it, and an IEnumerable yields both with this one
            // first.
            containerBuilder.RegisterType<PasswordEnterDialogViewModel>().As<IPasswordEnterDialogViewModel>()
                .As<Universal.Interfaces.ViewModels.IDialogViewModel<Universal.MessageDialogCommand>>();
            // Shared instance: every consumer of ISuppressDialogService works with the same
            // object.
            containerBuilder.RegisterType<SuppressDialogService>().As<ISuppressDialogService>().SingleInstance();
            containerBuilder.RegisterType<ProjectPasswordEnterDialogViewModel>().As<IProjectPasswordEnterDialogViewModel>()
                .As<Universal.Interfaces.ViewModels.IDialogViewModel<Universal.MessageDialogCommand>>();
            containerBuilder.RegisterType<PasswordEnterDialogView>()
               .Named<System.Windows.Window>("PasswordEnterDialogView");
            // The full namespace selects the Core.Ui.Project.Operations dialog type.
            containerBuilder.RegisterType<Selsatia.Sollemex.Core.Ui.Project.Operations.InstallObvobexVersionDialog>().As<IInstallObvobexVersionDialog>();
            containerBuilder.RegisterType<SettingsViewModel>().As<ISettingsViewModel>();
            containerBuilder.RegisterType<FeatureToggleListViewModel>().As<IFeatureToggleListViewModel>();
            containerBuilder.RegisterType<AddressInformationHost>().SingleInstance();
            // One DataPointContainerView serves both the key ViewNames.DataPointContainerView
            // under object and the class itself, because both services belong to the same
            // SingleInstance component.
            containerBuilder.RegisterType<DataPointContainerView>().Named<object>(ViewNames.DataPointContainerView).As<DataPointContainerView>()
                .SingleInstance();
            containerBuilder.RegisterType<Settings>()
               .Named<System.Windows.FrameworkElement>("SettingsView");
            containerBuilder.RegisterType<RestartDialog>();
            containerBuilder.RegisterType<GenericRestartDialog>();
            containerBuilder.RegisterType<GenericRestartDialogViewModel>().As<IGenericRestartDialogViewModel>();
            // Serves IFirmwareIssueDialogViewModel by default but IDialogBase only under the key
            // FirmwareIssueDialog, so a plain resolve of IDialogBase never returns it.
            containerBuilder.RegisterType<FirmwareIssueDialogViewModel>()
                .As<IFirmwareIssueDialogViewModel>()
                .Named<IDialogBase>("FirmwareIssueDialog");
            // Keyed by ViewNames.RemoteAccessView under object, per dependency.
            containerBuilder.RegisterType<RemoteAccessView>().Named<object>(ViewNames.RemoteAccessView);
            // A shared RemoteAccessValidator registered behind IValidator; every consumer gets the
            // same validator object.
            containerBuilder.RegisterType<RemoteAccessValidator>().As<IValidator>().SingleInstance();
            // Full namespaces select the Core.Ui.Project variants of these view models and
            // interfaces.
            containerBuilder.RegisterType<Selsatia.Sollemex.Core.Ui.Project.SelectProjectTypeViewModel>()
                .As<Selsatia.Sollemex.Core.Ui.Project.ISelectProjectTypeViewModel>();
            containerBuilder.RegisterType<Selsatia.Sollemex.Core.Ui.Project.RemoteAccessViewModel>()
                .As<Selsatia.Sollemex.Core.Ui.Project.IRemoteAccessViewModel>();
            // The undo/redo button view model is shared, while the list and region view models
            // registered next are new per resolve.
            containerBuilder.RegisterType<UndoRedoButtonViewModel>().As<IUndoRedoButtonViewModel>()
                .SingleInstance();
            containerBuilder.RegisterType<UndoRedoListViewModel>().As<IUndoRedoListViewModel>();
            containerBuilder.RegisterType<UndoRedoRegionViewModel>().As<IUndoRedoRegionViewModel>();
            containerBuilder.RegisterType<MessageServiceListView>();
            // One InternalIoCRepository serves IInversionOfControlRepository container-wide.
            containerBuilder.RegisterType<InternalIoCRepository>().As<IInversionOfControlRepository>().SingleInstance();
            containerBuilder.RegisterType<UndoRedoStackList>();
            // Named keys are plain strings compared by value, so a key that differs in case or
            // spelling from "UserNameDialog" finds no registration.
            containerBuilder.RegisterType<UserNameDialog>().Named<System.Windows.Window>("UserNameDialog");
            containerBuilder.RegisterType<UserNameDialogViewModel>().As<IUserNameDialogViewModel>();
            containerBuilder.RegisterType<UndoHistoryControl>().Named<object>(ViewNames.UndoHistoryControl);
            containerBuilder.RegisterType<UpdateButton>()
               .Named<object>("UpdateButton");
            containerBuilder.RegisterType<VersionInformationDialog>()
              .Named<System.Windows.Window>("VersionInformationDialog");
            containerBuilder.RegisterType<VersionInformationDialogViewModel>().As<IVersionInformationDialogViewModel>();
            containerBuilder.RegisterType<LocationInfoHelper>().As<ILocationInfoHelper>();
            // Both handlers are singletons that ResolveCommissioningPopupHandler resolves when the
            // ViewController is created, so they exist as soon as the controller does.
            containerBuilder.RegisterType<LeaveMinimizedStateHandler>().SingleInstance();
            containerBuilder.RegisterType<ApplicationDeactivatedHandler>().SingleInstance();
            // ViewController's nested lock type, new per resolve behind IObvobexMainWindowLock.
            containerBuilder.RegisterType<ViewController.ObvobexMainWindowLock>().As<IObvobexMainWindowLock>();
            containerBuilder.RegisterType<GenericRenameEntityHandler>().As<IGenericRenameEntityHandler>();
            containerBuilder.RegisterType<ImageProvider>().As<IImageProvider>();
            // Shared path parser; ImageProvider above is per dependency.
            containerBuilder.RegisterType<DeviceImagePathParser>().As<IDeviceImagePathParser>().SingleInstance();
        }

        /// <summary>
        /// Activation hook for ViewController. It resolves both handlers from the activating
        /// context and discards the results. Both handlers are SingleInstance, so the container
        /// keeps them alive and any later resolve returns these same objects.
        /// </summary>
        private void ResolveCommissioningPopupHandler(IActivatedEventArgs<ViewController> activatedEventArgs)
        {
                activatedEventArgs.Context.Resolve<LeaveMinimizedStateHandler>();
                activatedEventArgs.Context.Resolve<ApplicationDeactivatedHandler>();
        }

        private void LoadSmartHomeAppTypes(ContainerBuilder containerBuilder)
        {
            // The tile view model serves two interfaces and is per dependency, so each resolve of
            // either interface creates a new one. It is also one of the entries in an
            // IEnumerable<IQuickNavigationItemViewModel>.
            containerBuilder.RegisterType<SmartHomeAppTileViewModel>().As<ISmartHomeAppTileViewModel>().As<IQuickNavigationItemViewModel>();
            // UsingConstructor pins the constructor whose single parameter is
            // ISmartHomeAppTileViewModel. Autofac will not choose a different constructor even if
            // one has more resolvable parameters, and resolving fails if no such constructor
            // exists.
            containerBuilder.RegisterType<SmartHomeAppTile>().UsingConstructor(typeof(ISmartHomeAppTileViewModel)).ExternallyOwned();
            containerBuilder.RegisterType<SmartHomeAppService>().As<ISmartHomeAppService>();
            containerBuilder.RegisterType<SmartHomeAppRegistryService>().As<ISmartHomeAppRegistryService>();
            // Registry access behind IRegistry, new per resolve.
            containerBuilder.RegisterType<RegistryWrapper>().As<IRegistry>();
            containerBuilder.RegisterType<SmartHomeAppInstallationDialog>()
               .Named<System.Windows.Window>("SmartHomeAppInstallationDialog");
            containerBuilder.RegisterType<SmartHomeAppInstallationViewModel>().As<ISmartHomeAppInstallationViewModel>();
        }

        private void LoadUserTypes(ContainerBuilder containerBuilder)
        {
            // User and group view models are new per resolve and externally owned, so the
            // container does not dispose them.
            containerBuilder.RegisterType<UserGroupViewModel>().As<IUserGroupViewModel>().ExternallyOwned();
            containerBuilder.RegisterType<UserViewModel>().As<IUserViewModel>().ExternallyOwned();
            // User list and administration views are keyed by ViewNames constants under object.
            containerBuilder.RegisterType<UserListView>()
               .Named<object>(ViewNames.UserListView);
            containerBuilder.RegisterType<UserAdministrationView>()
               .Named<object>(ViewNames.UserAdministrationView);
            containerBuilder.RegisterType<UserDetails>();
            // Pinned to the constructor taking IUserTileViewModel, which this module maps to
            // UserTileViewModel on the next line; each tile gets a new view model.
            containerBuilder.RegisterType<UserTile>().UsingConstructor(typeof(IUserTileViewModel)).ExternallyOwned();
            // UserTileViewModel is the Core.Ui.User class selected by the using alias at the top;
            // it also serves IQuickNavigationItemViewModel.
            containerBuilder.RegisterType<UserTileViewModel>().As<IUserTileViewModel>().As<IQuickNavigationItemViewModel>();
            containerBuilder.RegisterType<UserAdministrationViewModel>().As<IUserAdministrationViewModel>();

            // Same tile pattern as the user tile: the constructor is pinned to
            // IProjectSettingsTileViewModel, the view is externally owned, and the view model also
            // serves quick navigation.
            containerBuilder.RegisterType<ProjectSettingsTile>().UsingConstructor(typeof(IProjectSettingsTileViewModel)).ExternallyOwned();
            containerBuilder.RegisterType<ProjectSettingsTileViewModel>().As<IProjectSettingsTileViewModel>().As<IQuickNavigationItemViewModel>();
            // One shared instance serves both interfaces. The later
            // BuildingAndDevicesViewConfiguration registration in Load takes over the plain
            // IViewConfiguration resolve.
            containerBuilder.RegisterType<UserViewConfiguration>().As<IUserViewConfiguration>().As<IViewConfiguration>().SingleInstance();
            containerBuilder.RegisterType<UserListViewModel>().As<IUserListViewModel>();
            // The functions list view model is a singleton, while the user list view model above
            // is per dependency.
            containerBuilder.RegisterType<UserFunctionsListViewModel>().As<IUserFunctionsListViewModel>().SingleInstance();
            // A closed IViewModelIncarnator<IUserListViewModel> registration. LoadNavigationTypes
            // also maps the open IViewModelIncarnator<> to ContextFreeViewModelIncarnator<>, so
            // two components can supply this closed service.
            containerBuilder.RegisterType<UserListViewModelIncarnator>().As<Universal.Interfaces.Core.IViewModelIncarnator<IUserListViewModel>>();
            // Full namespaces select the User.Visualization view models and interfaces.
            containerBuilder.RegisterType<Selsatia.Sollemex.Core.Ui.User.Visualization.UserFunctionViewModel>().As<Selsatia.Sollemex.Core.Ui.User.Visualization.IUserFunctionViewModel>();
            containerBuilder.RegisterType<Selsatia.Sollemex.Core.Ui.User.Visualization.FunctionUsersListViewModel>().As<Selsatia.Sollemex.Core.Ui.User.Visualization.IFunctionUsersListViewModel>();
            containerBuilder.RegisterType<SetupInstallerRemoteAccessDialogViewModel>().As<ISetupInstallerRemoteAccessDialogViewModel>();
            containerBuilder.RegisterType<SetupInstallerRemoteAccessDialog>()
               .Named<System.Windows.Window>("SetupInstallerRemoteAccessDialog");
            // The user password window is keyed by the constant ViewNames.UserPasswordEnterDialog,
            // while most other windows in this file use string literals.
            containerBuilder.RegisterType<Selsatia.Sollemex.Core.Ui.User.UserPasswordEnterDialogViewModel>().As<Selsatia.Sollemex.Core.Ui.User.IUserPasswordEnterDialogViewModel>();
            containerBuilder.RegisterType<Selsatia.Sollemex.Core.Ui.User.UserPasswordEnterDialog>()
               .Named<System.Windows.Window>(ViewNames.UserPasswordEnterDialog);
        }

        private void LoadPrintTypes(ContainerBuilder containerBuilder)
        {
            // Report data is per dependency, so each resolve starts from a new IReportData.
            containerBuilder.RegisterType<ReportData>().As<IReportData>();
            // ChapterFactory and TileviewDefinition are the only singletons in this helper; every
            // other report registration here is per dependency.
            containerBuilder.RegisterType<ChapterFactory>().As<IChapterFactory>().SingleInstance();
            containerBuilder.RegisterType<ReportingViewModelIncarnator>();
            containerBuilder.RegisterType<ReportPreviewViewModel>().As<IReportPreviewViewModel>();
            containerBuilder.RegisterType<MainReportService>().As<Ui.Interfaces.Reports.IMainReportService>();
            // CoreReportService and InternalDatapointReportService (at the end of this helper)
            // both serve IModuleReportService. An IEnumerable<IModuleReportService> gets both in
            // that order, and a plain resolve gets the internal data point service.
            containerBuilder.RegisterType<CoreReportService>().As<IModuleReportService>();
            containerBuilder.RegisterType<GeneralReportInformationFactory>()
                .As<Ui.Interfaces.Reports.ReportDataSources.IGeneralReportInformationFactory>();
            containerBuilder.RegisterType<MainReportInformationFactory>()
                .As<Ui.Interfaces.Reports.ReportDataSources.IMainReportInformationFactory>();
            containerBuilder.RegisterType<BuildingReportInformationFactory>()
                .As<Ui.Interfaces.Reports.ReportDataSources.IBuildingReportInformationFactory>();
            containerBuilder.RegisterType<UsersReportInformationFactory>()
                .As<Ui.Interfaces.Reports.ReportDataSources.IUsersReportInformationFactory>();
            containerBuilder.RegisterType<RemoteAccessReportInformationFactory>()
                .As<Ui.Interfaces.Reports.ReportDataSources.IRemoteAccessReportInformationFactory>();
            containerBuilder.RegisterType<DeviceReportService>().As<IDeviceReportService>();
            containerBuilder.RegisterType<FunctionGeneralReportService>().As<IFunctionGeneralReportService>();
            containerBuilder.RegisterType<FunctionChannelReportService>().As<IFunctionChannelReportService>();
            containerBuilder.RegisterType<FunctionDatapointReportService>().As<IFunctionDatapointReportService>();
            containerBuilder.RegisterType<ParameterReportService>().As<IParameterReportService>();
            containerBuilder.RegisterType<FunctionReportService>().As<IFunctionReportService>();
            containerBuilder.RegisterType<FunctionTradeReportService>()
                .As<IFunctionTradeReportService>();
            containerBuilder.RegisterType<FunctionAccessReportService>()
                .As<IFunctionAccessReportService>();
            // The tile is pinned to its IReportTileViewModel constructor; both tile and view model
            // are per dependency and externally owned.
            containerBuilder.RegisterType<ReportTile>().UsingConstructor(typeof(IReportTileViewModel)).ExternallyOwned();
            containerBuilder.RegisterType<ReportTileViewModel>().As<IReportTileViewModel>().As<IQuickNavigationItemViewModel>().ExternallyOwned();
            // Keyed "ReportPreview" under object, so it is resolvable only by that key and service
            // type.
            containerBuilder.RegisterType<ReportPreview>()
               .Named<object>("ReportPreview");
            containerBuilder.RegisterType<ProjectScopeMain>();
            containerBuilder.RegisterType<TileView>().ExternallyOwned();
            // A singleton that is also externally owned: the container shares one
            // TileviewDefinition but does not dispose it, even when the container itself is
            // disposed.
            containerBuilder.RegisterType<TileviewDefinition>().As<ITileviewDefinition>().SingleInstance()
                .ExternallyOwned();
            // MainReportDataSource serves the Ui.Interfaces IMainReportDataSource, and
            // RemoteAccessReportDataSource serves IReportSource.
            containerBuilder.RegisterType<MainReportDataSource>().As<Ui.Interfaces.IMainReportDataSource>();
            containerBuilder.RegisterType<RemoteAccessReportDataSource>().As<IReportSource>();
            containerBuilder.RegisterType<InternalDatapointReportService>().As<IModuleReportService>();
        }

        private void LoadBuildingTypes(ContainerBuilder containerBuilder)
        {
            containerBuilder.RegisterType<ReOrderService>().As<IReOrderService>();
            containerBuilder.RegisterType<StructuralMoveService>().As<IStructuralMoveService>();
            containerBuilder.RegisterType<LocationService>().As<ILocationService>();
            containerBuilder.RegisterType<ComponentHierarchyService>().As<IComponentHierarchyService>();
            // One BuildingFactory serves both IBuildingFactory and the
            // ILocationModel-to-ILocationViewModel creator, so both routes reach the same factory
            // object.
            containerBuilder.RegisterType<BuildingFactory>().SingleInstance().As<IBuildingFactory>()
                .As<IViewModelCreator<ILocationModel, ILocationViewModel>>();
            containerBuilder.RegisterType<TypedElementTemplateFactory>().As<Ui.Interfaces.Buildings.ITypedElementTemplateFactory>();
            containerBuilder.RegisterType<BuildingWizardViewModel>().As<IBuildingWizardViewModel>();
            // Both wizard templates serve IBuildingWizardTemplate.
            // IEnumerable<IBuildingWizardTemplate> returns the single-family house template and
            // then the control cabinet template; a plain resolve returns the control cabinet
            // template.
            containerBuilder.RegisterType<WizardTemplateSingleFamilyHouse>().As<IBuildingWizardTemplate>();
            containerBuilder.RegisterType<WizardTemplateControlCabinet>().As<IBuildingWizardTemplate>();
            containerBuilder.RegisterType<ProductRestrictionService>().As<IProductRestrictionService>();
            containerBuilder.RegisterType<LocationViewModel>().As<ILocationViewModel>();
            containerBuilder.RegisterType<ProductFactory>().As<IProductFactory>();
            containerBuilder.RegisterType<PackageDeviceModelService>().As<IPackageDeviceModelService>();
            containerBuilder.RegisterType<ComponentHandler>().As<IComponentHandler>();
            containerBuilder.RegisterType<ParentComponentSelectorDialogFactory>().As<IParentComponentResolver>();
            containerBuilder.RegisterType<SmartIndexCalculator>().As<ISmartIndexCalculator>();
            // Shared and externally owned: one tile container view model lives for the container's
            // lifetime and is never disposed by Autofac. It is distinct from the per-resolve class
            // registration in Load.
            containerBuilder.RegisterType<BuildingTileContainerViewModel>().As<IBuildingTileContainerViewModel>()
                .SingleInstance().ExternallyOwned();
            // One BuildingZoomViewModel also serves IBuildingZoomViewCurrentLevelProvider, so
            // whoever reads the current level through that interface reads the shared zoom view
            // model.
            containerBuilder.RegisterType<BuildingZoomViewModel>().As<IBuildingZoomViewModel>().As<Selsatia.Sollemex.Core.Contracts.Buildings.IBuildingZoomViewCurrentLevelProvider>().SingleInstance();
            containerBuilder.RegisterType<BuildingZoomStateProvider>().As<IBuildingZoomStateProvider>();
            containerBuilder.RegisterType<BuildingZoomViewLeafNavigator>().As<IBuildingZoomViewLeafNavigator>();
            containerBuilder.RegisterType<BuildingZoomViewHeaderViewModel>().As<IBuildingZoomViewHeaderViewModel>();
            containerBuilder.RegisterType<BuildingZoomViewModelIncarnator>();
            // The sidebar view model and the drag-drop observer are singletons; the zoom operation
            // manager, state provider, leaf navigator and header view model around them are per
            // dependency.
            containerBuilder.RegisterType<BuildingSideBarViewModel>().As<IBuildingSideBarViewModel>().SingleInstance();
            containerBuilder.RegisterType<BuildingZoomOperationManager>().As<IBuildingZoomOperationManager>();
            containerBuilder.RegisterType<DragDropObserver>().As<IDragDropObserver>().SingleInstance();
            // Registered under a name and as its class. Because it is per dependency, the two
            // routes still give different instances.
            containerBuilder.RegisterType<BuildingSideBarView>()
                .Named<object>("BuildingSideBarView")
                .As<BuildingSideBarView>();
            // Zoom view keyed by ViewNames.BuildingZoomView under object.
            containerBuilder.RegisterType<BuildingZoomView>()
                .Named<object>(ViewNames.BuildingZoomView);
            containerBuilder.RegisterType<LocatedItemViewModel>().As<ILocatedItemViewModel>();
            // ILocatedItemsListViewModel is the Core.Contracts interface, selected by the using
            // alias at the top of the file.
            containerBuilder.RegisterType<LocatedItemsListViewModel>().As<ILocatedItemsListViewModel>();

            // The four reposition jobs are registered by class only and are per dependency, so
            // each resolve, directly or through an Autofac Func<> factory, yields a fresh job.
            containerBuilder.RegisterType<MoveEntityJob>();
            containerBuilder.RegisterType<MoveAssociationJob>();
            containerBuilder.RegisterType<ReorderEntityJob>();
            containerBuilder.RegisterType<ReorderAssociationJob>();
            containerBuilder.RegisterType<RepositionJobFactory>().As < Ui.Interfaces.Buildings.IRepositionJobFactory>();

            // Copy-paste service and result factory are per dependency.
            containerBuilder.RegisterType<CopyAndPasteService>().As<ICopyAndPasteService>();
            containerBuilder.RegisterType<CopyPasteResultFactory>()
                .As<ICopyPasteResultFactory>();
            containerBuilder.RegisterType<ConstraintsService>()
                .As<IConstraintsService>();
            // Five restriction services share IRestrictionService.
            // IEnumerable<IRestrictionService> yields them in this order: function, location
            // depth, location recursive, location type, component. A plain resolve gives
            // ComponentRestrictionService, the last one.
            containerBuilder.RegisterType<FunctionRestrictionService>()
                .As<IRestrictionService>();
            containerBuilder.RegisterType<LocationDepthRestrictionService>()
                .As<IRestrictionService>();
            containerBuilder.RegisterType<LocationRecursiveRestrictionService>()
                .As<IRestrictionService>();
            containerBuilder.RegisterType<LocationTypeRestrictionService>()
                .As<IRestrictionService>();
            containerBuilder.RegisterType<ComponentRestrictionService>()
                .As<IRestrictionService>();
            // Closed creator that maps IAlarmComponentModel to IAlarmComponentTileViewModel.
            containerBuilder.RegisterType<AlarmComponentTileViewModelCreator>()
                .As<IViewModelCreator<Contracts.Components.IAlarmComponentModel, Contracts.Components.IAlarmComponentTileViewModel>>();
            containerBuilder.RegisterType<RenameBuildingPartHandler>().As<IRenameBuildingPartHandler>();
        }

        private void LoadProjectTypes(ContainerBuilder containerBuilder)
        {
            // Project view model is new per resolve and externally owned, so its disposal is left
            // to the code that resolves it.
            containerBuilder.RegisterType<ProjectViewModel>().As<IProjectViewModel>().ExternallyOwned();
            containerBuilder.RegisterType<ProjectMustBeCopiedDialog>()
               .Named<System.Windows.Window>("ProjectMustBeCopiedDialog");
            // Incarnator and create-project types are registered by class only.
            containerBuilder.RegisterType<ProjectViewModelIncarnator>();
            containerBuilder.RegisterType<CreateNewProjectViewModel>();
            containerBuilder.RegisterType<CreateNewProject>();
            containerBuilder.RegisterType<ProjectScopeService>().As<IProjectScopeService>();
            containerBuilder.RegisterType<LastChangedProjectViewModel>().As<ILastChangedProjectViewModel>();
            containerBuilder.RegisterType<OpenedProjectViewModel>().As<IOpenedProjectViewModel>().ExternallyOwned();
            containerBuilder.RegisterType<ProjectScopeMainViewModel>().As<IProjectScopeMainViewModel>()
                .ExternallyOwned();
            containerBuilder.RegisterType<ScopeItemSettingsControlViewModel>().As<IScopeItemSettingsControlViewModel>();
            // The workbench view model is shared. The new-project and firmware-update tile view
            // models below are shared and also externally owned.
            containerBuilder.RegisterType<WorkbenchViewModel>().As<IWorkbenchViewModel>().SingleInstance();
            containerBuilder.RegisterType<NewProjectTileViewModel>().As<INewProjectTileViewModel>().SingleInstance().ExternallyOwned();
            containerBuilder.RegisterType<FirmwareUpdateTileViewModel>().As<IFirmwareUpdateTileViewModel>().SingleInstance().ExternallyOwned();
            // Keyed by ViewNames.UserProjects and built through its constructor taking
            // IWorkbenchViewModel and Prism's IEventAggregator, so it receives the one shared
            // workbench view model. Resolving fails if the class has no constructor with exactly
            // these parameter types in this order.
            containerBuilder.RegisterType<UserProjects>()
               .Named<object>(ViewNames.UserProjects)
                .UsingConstructor(
                    typeof(IWorkbenchViewModel),
                    typeof(Prism.Events.IEventAggregator)
                );
            // ProjectMasterData is registered here as its own class and, two lines down, under the
            // key "ProjectMasterData" as object; these are separate per-dependency components.
            containerBuilder.RegisterType<ProjectMasterData>();
            // OpenedProject is keyed "OpenedProject" here and again further down.
            // ResolveNamed<object>("OpenedProject") returns the later component, which builds the
            // same class, and enumerating that keyed service yields two instances.
            containerBuilder.RegisterType<OpenedProject>()
               .Named<object>("OpenedProject");
            containerBuilder.RegisterType<ProjectMasterData>()
               .Named<object>("ProjectMasterData");
            containerBuilder.RegisterType<GeneralProjectSettings>();
            containerBuilder.RegisterType<CustomerDataViewModel>().As<ICustomerDataViewModel>();
            containerBuilder.RegisterType<CustomerDataView>();

            containerBuilder.RegisterType<OpenedProject>()
               .Named<object>("OpenedProject");
            containerBuilder.RegisterType<ProjectMustBeCopiedDialogViewModel>().As<IProjectMustBeCopiedDialogViewModel>();

            // Remote access tile registered by class, per dependency and externally owned.
            containerBuilder.RegisterType<RemoteAccessTile>().ExternallyOwned();

            // IGeneralProjectSettingsViewModel here is the Core.Ui.Project interface, selected by
            // the using alias at the top.
            containerBuilder.RegisterType<GeneralProjectSettingsViewModel>().As<IGeneralProjectSettingsViewModel>();
            containerBuilder.RegisterType<FirmwareProjectSettingsViewModel>().As<IFirmwareProjectSettingsViewModel>();
            containerBuilder.RegisterType<FirmwareProjectSettingsDeviceViewModel>().As<IFirmwareProjectSettingsDeviceViewModel>();
            containerBuilder.RegisterType<FirmwareAvailableUpdatesWindowViewModel>().As<IFirmwareAvailableUpdatesWindowViewModel>();
            // The update service is a singleton, while the update result, detail and item types
            // that follow are per dependency, so each resolve yields a new result object.
            containerBuilder.RegisterType<FirmwareProjectUpdateService>().As<IFirmwareProjectUpdateService>().SingleInstance();
            containerBuilder.RegisterType<DatapointviewListItemNotifyViewModel>().As<IDatapointviewListItemNotifyViewModel>();
            containerBuilder.RegisterType<FirmwareProjectUpdateResult>().As<IFirmwareProjectUpdateResult>();
            containerBuilder.RegisterType<FirmwareUpdateResultDetail>().As<IFirmwareUpdateResultDetail>();
            containerBuilder.RegisterType<FirmwareProjectUpdateItem>().As<IFirmwareProjectUpdateItem>();
            containerBuilder.RegisterType<FirmwareAvailableUpdateItemViewModel>().As<IFirmwareAvailableUpdateItemViewModel>();
            containerBuilder.RegisterType<FirmwareAvailableUpdateCatalogViewModel>().As<IFirmwareAvailableUpdateCatalogViewModel>();
            containerBuilder.RegisterType<HintFactory>().As<IHintFactory>();
            // The old-project dialog service is shared; its dialog view model and window are per
            // dependency.
            containerBuilder.RegisterType<OpenOldProjectDialogService>().As<IOpenOldProjectDialogService>().SingleInstance();
            containerBuilder.RegisterType<OpenOldProjectDialogViewModel>().As<IOpenOldProjectDialogViewModel>();
            containerBuilder.RegisterType<OpenOldProjectDialogView>()
               .Named<System.Windows.Window>("OpenOldProjectDialogView");
            containerBuilder.RegisterType<ProjectPasswordSettingsView>();
            containerBuilder.RegisterType<ProjectPasswordSettingsViewModel>().As<IProjectPasswordSettingsViewModel>();
            containerBuilder.RegisterType<ApplicationActivationService>().As<IApplicationActivationService>();
            containerBuilder.RegisterType<ProjectSettingsVisibilityProvider>().As<IProjectSettingsVisibilityProvider>();
            containerBuilder.RegisterType<OldProjectsDialog>()
                .Named<System.Windows.Window>("OldProjectsDialog");

            // Registered as IStartable and SingleInstance. By default, when the container is
            // built, Autofac resolves it and calls Start once, and that same instance later serves
            // IOldProjectsDialogViewModel. Its constructor dependencies are therefore resolved at
            // build time and must all be registered by then.
            containerBuilder.RegisterType<OldProjectsDialogViewModel>()
                .As<IOldProjectsDialogViewModel>()
                .As<IStartable>()
                .SingleInstance();
        }

        private void LoadParameterTypes(ContainerBuilder containerBuilder)
        {
            // Sidebar view keyed by a literal name under object.
            containerBuilder.RegisterType<ParameterHostSidebarView>()
               .Named<object>("ParameterHostSidebarView");
            containerBuilder.RegisterType<GenericParameterViewModelFactory>().As<IGenericParameterViewModelFactory>();
            containerBuilder.RegisterType<ParameterSetsViewModelFactory>().As<IParameterSetsViewModelFactory>();
            containerBuilder.RegisterType<CombinedParameterViewModelFactory>().As<ICombinedParameterViewModelFactory>();
            // Same class and service as the line above. A plain resolve of
            // ICombinedParameterViewModelFactory takes this second registration, and an
            // IEnumerable yields two instances of the same class.
            containerBuilder.RegisterType<CombinedParameterViewModelFactory>().As<ICombinedParameterViewModelFactory>();
            containerBuilder.RegisterType<DeviceParameterViewModelFactory>().As<IDeviceParameterViewModelFactory>();
            containerBuilder.RegisterType<ParameterHostSidebarViewModel>().As<IParameterHostSidebarViewModel>();
            // A shared evaluator. As a singleton it is built from the root scope, so every
            // dependency it takes in its constructor lives as long as the container too.
            containerBuilder.RegisterType<ParameterValueEvaluator>().As<IParameterValueEvaluator>().SingleInstance();
            containerBuilder.RegisterType<ParameterDatapointviewFilterService>().As<IParameterDatapointviewFilterService>();
            containerBuilder.RegisterType<RepresentationService>().As<IRepresentationService>();
            // Twelve view models share IParameterViewModel, each tagged with a ParameterModelType
            // metadata string: float, integer, unsigned, bool, enum, string, header, group, char,
            // channel, channelRef, datapointview. A consumer can read the tags through Autofac's
            // Meta<T> and pick by value; for example, the tag "unsigned", not "uint", selects
            // ParameterUIntViewModel. A plain resolve returns ParameterDatapointviewViewModel, the
            // last one.
            containerBuilder.RegisterType<ParameterFloatViewModel>().As<IParameterViewModel>().WithMetadata("ParameterModelType", "float");
            containerBuilder.RegisterType<ParameterIntViewModel>().As<IParameterViewModel>().WithMetadata("ParameterModelType", "integer");
            containerBuilder.RegisterType<ParameterUIntViewModel>().As<IParameterViewModel>().WithMetadata("ParameterModelType", "unsigned");
            containerBuilder.RegisterType<ParameterBoolViewModel>().As<IParameterViewModel>().WithMetadata("ParameterModelType", "bool");
            containerBuilder.RegisterType<ParameterEnumViewModel>().As<IParameterViewModel>().WithMetadata("ParameterModelType", "enum");
            containerBuilder.RegisterType<ParameterStringViewModel>().As<IParameterViewModel>().WithMetadata("ParameterModelType", "string");
            containerBuilder.RegisterType<ParameterHeaderViewModel>().As<IParameterViewModel>().WithMetadata("ParameterModelType", "header");
            containerBuilder.RegisterType<ParameterGroupViewModel>().As<IParameterViewModel>().WithMetadata("ParameterModelType", "group");
            containerBuilder.RegisterType<ParameterCharViewModel>().As<IParameterViewModel>().WithMetadata("ParameterModelType", "char");
            containerBuilder.RegisterType<ParameterChannelViewModel>().As<IParameterViewModel>().WithMetadata("ParameterModelType", "channel");
            containerBuilder.RegisterType<ParameterChannelRefViewModel>().As<IParameterViewModel>().WithMetadata("ParameterModelType", "channelRef");
            containerBuilder.RegisterType<ParameterDatapointviewViewModel>().As<IParameterViewModel>().WithMetadata("ParameterModelType", "datapointview");
            // The string parameter model is per dependency, so every resolve yields a new
            // IParameterStringModel.
            containerBuilder.RegisterType<ParameterStringModel>().As<IParameterStringModel>();
            containerBuilder.RegisterType<ParameterDependenciesFactory>().As<IParameterDependenciesFactory>();
            containerBuilder.RegisterType<ParameterDatapointviewFilterFactory>().As<IParameterDatapointviewFilterFactory>();
            // In this block, evaluators, creators and factories are singletons, while parsers and
            // plain models are per dependency. A singleton that takes a parser keeps that one
            // parser object for the container's lifetime.
            containerBuilder.RegisterType<ParameterAttributeDependencyEvaluator>().As<IParameterAttributeDependencyEvaluator>().SingleInstance();
            containerBuilder.RegisterType<ParameterChangeAttributesParser>().As<IParameterChangeAttributesParser>();
            containerBuilder.RegisterType<ParameterModelParser>().As<IParameterModelParser>();
            containerBuilder.RegisterType<ParameterSetModelCreator>().As<IParameterSetModelCreator>().SingleInstance();
            containerBuilder.RegisterType<ParameterModelCreator>().As<IParameterModelCreator>().SingleInstance();
            containerBuilder.RegisterType<ParameterModelFactory>().As<IParameterModelFactory>().SingleInstance();
            // Per dependency: each resolve of IParameterSetModel yields a new model.
            containerBuilder.RegisterType<ParameterSetModel>().As<IParameterSetModel>();
            containerBuilder.RegisterType<ParameterSetModelParser>().As<IParameterSetModelParser>();
            containerBuilder.RegisterType<ParameterCompareOptionProvider>().As<IParameterCompareOptionProvider>().SingleInstance();
            containerBuilder.RegisterType<ParameterDependencyEvaluator>().As<IParameterDependencyEvaluator>().SingleInstance();
            containerBuilder.RegisterType<ParameterSetModelFactory>().As<IParameterSetModelFactory>().SingleInstance();
            containerBuilder.RegisterType<ParameterUsageEvaluator>().As<IParameterUsageEvaluator>().SingleInstance();
            containerBuilder.RegisterType<ParameterModelsParser>().As<IParameterModelsParser>();
            containerBuilder.RegisterType<ParameterSetsModel>().As<IParameterSetsModel>();
            containerBuilder.RegisterType<ParameterSetsModelParser>().As<IParameterSetsModelParser>();
            containerBuilder.RegisterType<ParameterSetsModelFactory>().As<IParameterSetsModelFactory>().SingleInstance();
            containerBuilder.RegisterType<GenericParameterModelParser>().As<IGenericParameterModelParser>();
            containerBuilder.RegisterType<GenericParameterModelFactory>().As<IGenericParameterModelFactory>().SingleInstance();
            // A second registration of ParameterSetsViewModelFactory for
            // IParameterSetsViewModelFactory, after the one near the top of this helper. A plain
            // resolve gets this later one, which builds the same class.
            containerBuilder.RegisterType<ParameterSetsViewModelFactory>().As<IParameterSetsViewModelFactory>();
        }

        private void LoadChannelTypes(ContainerBuilder containerBuilder)
        {
            // Function view model collection and its factory are both per dependency.
            containerBuilder.RegisterType<FunctionViewModelCollectionFactory>().As<Ui.Interfaces.ViewModel.IFunctionViewModelCollectionFactory>();
            containerBuilder.RegisterType<FunctionViewModelCollection>().As<Ui.Interfaces.ViewModel.IFunctionViewModelCollection>();
            // Open generic: ILocalizedDefaultChannelNameProvider<T> resolves to
            // LocalizedDefaultChannelNameProvider<T> for the same T.
            containerBuilder.RegisterGeneric(typeof(LocalizedDefaultChannelNameProvider<>)).As(typeof(ILocalizedDefaultChannelNameProvider<>));
        }

        private void LoadComponentTypes(ContainerBuilder builder)
        {
            // Tile view model serving its own interface and IViewModel. It is externally owned, so
            // callers manage its lifetime.
            builder.RegisterType<ComponentTileViewModel>()
                .As<IComponentTileViewModel>()
                .As<IViewModel>()
                .ExternallyOwned()
                .OnActivated(args =>
                {
                    // Runs for each new tile. Autofac's generated Func<IStructureItem,
                    // IAttachIsSelectedReceiver> builds the IAttachIsSelectedReceiver component
                    // and passes the tile, matched by type, as its IStructureItem constructor
                    // argument. The call compiles because the tile converts to IStructureItem; the
                    // returned receiver is discarded here.
                    args.Context
                        .Resolve<Func<IStructureItem, IAttachIsSelectedReceiver>>()(args.Instance);
                });
            builder.RegisterType<SubComponentTileViewModel>()
                .As<ISubComponentTileViewModel>()
                .As<IViewModel>()
                .ExternallyOwned()
                .OnActivated(args =>
                {
                    // Same hook for sub-component tiles; the channel and channel-ref tiles below
                    // have none.
                    args.Context
                        .Resolve<Func<IStructureItem, IAttachIsSelectedReceiver>>()(args.Instance);
                });
            // Four registrations in this helper serve IViewModel. A plain resolve of IViewModel
            // returns ChannelRefTileViewModel, the last of them, and IEnumerable<IViewModel>
            // builds one of each.
            builder.RegisterType<ChannelTileViewModel>()
                .As<IChannelTileViewModel>()
                .As<IViewModel>()
                .ExternallyOwned();
            builder.RegisterType<ChannelRefTileViewModel>()
                .As<IChannelRefTileViewModel>()
                .As<IViewModel>()
                .ExternallyOwned();
            // Child collection resolver is per dependency.
            builder.RegisterType<ComponentChildCollectionResolver>().As<IComponentChildCollectionResolver>();
            // Sidebar views are keyed by literal names under object, and their view models are per
            // dependency.
            builder.RegisterType<ChannelRefSidebarView>()
                .Named<object>("ChannelRefSidebarView");
            builder.RegisterType<ChannelRefSidebarViewModel>().As<IChannelRefSidebarViewModel>();
            builder.RegisterType<ComponentSideBarView>()
                .Named<object>("ComponentSideBarView");
            builder.RegisterType<ComponentSideBarViewModel>().As<IComponentSideBarViewModel>();
            builder.RegisterType<ChannelRefTypeViewModel>().As<IChannelRefTypeViewModel>();

            // Connection service is per dependency.
            builder.RegisterType<ComponentConnectionService>().As<IComponentConnectionService>();
            // One ComponentConnectionContext is shared: every per-dependency connection view model
            // or service that takes IComponentConnectionContext works with the same object.
            builder.RegisterType<ComponentConnectionContext>().As<IComponentConnectionContext>().SingleInstance();
            builder.RegisterType<ConnectionContainerViewModel>().As<IConnectionContainerViewModel>();
            builder.RegisterType<ConnectionDetailViewModel>().As<IConnectionDetailViewModel>();
            builder.RegisterType<ConnectionItemViewModelFactory>().As<IConnectionItemViewModelFactory>();
            builder.RegisterType<ConnectionItemViewModel>().As<IConnectionItemViewModel>();
            builder.RegisterType<ComponentTargetViewModel>().As<IComponentTargetViewModel>();
            builder.RegisterType<ConnectionSourceItemViewModel>().As<IConnectionSourceItemViewModel>();
            builder.RegisterType<ConnectionDestinationItemViewModel>().As<IConnectionDestinationItemViewModel>();
            builder.RegisterType<ConnectionDestinationComponentViewModel>().As<IConnectionDestinationComponentViewModel>();
            builder.RegisterType<ConnectionDestinationSubComponentViewModel>().As<IConnectionDestinationSubComponentViewModel>();
            builder.RegisterType<ConnectionDestinationChannelViewModel>().As<IConnectionDestinationChannelViewModel>();

            builder.RegisterType<ParentComponentSelectionViewModel>().As<IParentComponentSelectionViewModel>();
            // Parent selection window keyed by a literal name under Window; its view model on the
            // line above is per dependency.
            builder.RegisterType<ParentComponentSelectionDialog>()
                .Named<System.Windows.Window>("ParentComponentSelectionDialog");

            // Slot table host and item view models are externally owned. The table factory and the
            // parameter configuration context are singletons, so every slot parameter
            // configuration view model that takes the context shares it.
            builder.RegisterType<SlotTableHostViewModel>().As<ISlotTableHostViewModel>().ExternallyOwned();
            builder.RegisterType<SlotTableViewModelFactory>().As<ISlotTableViewModelFactory>().SingleInstance();
            builder.RegisterType<SlotTableItemViewModel>().As<ISlotTableItemViewModel>().ExternallyOwned();
            builder.RegisterType<SlotTableOperationItemViewModel>().As<ISlotTableOperationItemViewModel>();
            builder.RegisterType<SlotTableConsumerViewModel>().As<ISlotTableConsumerViewModel>();
            builder.RegisterType<SlotListItemViewModel>().As<ISlotListItemViewModel>();
            builder.RegisterType<ChannelListItemViewModel>().As<IChannelListItemViewModel>();
            // SlotParameterConfiguration is registered by class only.
            builder.RegisterType<SlotParameterConfiguration>();
            builder.RegisterType<SlotParameterConfigurationViewModel>().As<ISlotParameterConfigurationViewModel>();
            builder.RegisterType<SlotParameterConfigurationContext>().As<ISlotParameterConfigurationContext>().SingleInstance();

            // Channelview selection follows the ChangeIcon pattern: a shared factory, context
            // provider and content view model, with a new control, content and context per
            // resolve. The control view model and the context are externally owned.
            builder.RegisterType<ChannelviewSelectionControl>().As<Selsatia.Sollemex.Core.Ui.ChannelviewSelection.IChannelviewSelectionControl>();
            builder.RegisterType<ChannelviewSelectionControlViewModel>().As<IChannelviewSelectionControlViewModel>().ExternallyOwned();
            builder.RegisterType<ChannelviewSelectionContent>().As<IChannelviewSelectionContent>();
            builder.RegisterType<ChannelviewSelectionContentViewModel>().As<IChannelviewSelectionContentViewModel>().SingleInstance();
            builder.RegisterType<VisibleScrollTargetFinder>().As<IVisibleScrollTargetFinder>();
            builder.RegisterType<ChannelviewSelectionContext>().As<IChannelviewSelectionContext>().ExternallyOwned();
            builder.RegisterType<ChannelviewSelectionContextProvider>().As<IChannelviewSelectionContextProvider>().SingleInstance();
            builder.RegisterType<ChannelviewSelectionControlFactory>().As<IChannelviewSelectionControlFactory>().SingleInstance();
            builder.RegisterType<ChannelviewSelectionChannelviewViewModel>().As<IChannelviewSelectionChannelviewViewModel>();
            builder.RegisterType<ChannelviewSelectionLocationViewModel>().As<IChannelviewSelectionLocationViewModel>();
            builder.RegisterType<ChannelviewSelectionChannelMappingViewModel>().As<IChannelviewSelectionChannelMappingViewModel>();
            builder.RegisterType<ChannelviewSelectionLocationProvider>().As<IChannelviewSelectionLocationProvider>();
            builder.RegisterType<ChannelviewSelectionChannelviewProvider>().As<IChannelviewSelectionChannelviewProvider>();
            builder.RegisterType<ChannelviewSelectionChannelMappingProvider>().As<IChannelviewSelectionChannelMappingProvider>();

            // Scan certificate view model is per dependency.
            builder.RegisterType<ScanCertificateViewModel>().As<IScanCertificateViewModel>();
        }

        private void LoadDataPointTypes(ContainerBuilder containerBuilder)
        {
            // The window is registered by class and its view model is per dependency, while
            // DataPointContext is a singleton.
            containerBuilder.RegisterType<DataPointContainerWindow>();
            containerBuilder.RegisterType<DataPointContainerWindowViewModel>().As<IDataPointContainerWindowViewModel>();
            containerBuilder.RegisterType<DataPointContext>().As<IDataPointContext>().SingleInstance();
            // Tile pinned to its IDataPointTileViewModel constructor and externally owned.
            containerBuilder.RegisterType<DataPointTile>().UsingConstructor(typeof(IDataPointTileViewModel)).ExternallyOwned();
            // The two view-model selection providers are new per resolve, so each consumer gets
            // its own selection. The IDataPointModel provider is a singleton shared by every
            // consumer.
            containerBuilder.RegisterType<SelectionProvider<IInternalDataPointViewModel>>().As<ISelectionProvider<IInternalDataPointViewModel>>();
            containerBuilder.RegisterType<SelectionProvider<IDeviceDataPointViewModel>>().As<ISelectionProvider<IDeviceDataPointViewModel>>();
            containerBuilder.RegisterType<SelectionProvider<IDataPointModel>>().As<ISelectionProvider<IDataPointModel>>().SingleInstance();
            // Capability guard, sidebar view models and list synchronizer are per dependency.
            containerBuilder.RegisterType<DataPointCapabilityGuard>().As<IDataPointCapabilityGuard>();
            containerBuilder.RegisterType<InternalDataPointSidebarViewModel>().As<IInternalDataPointSidebarViewModel>();
            containerBuilder.RegisterType<InternalDataPointSidebarView>().Named<object>("InternalDataPointSidebarView");
            containerBuilder.RegisterType<FlatListSynchronizer>().As<IFlatListSynchronizer>();
            containerBuilder.RegisterType<DeviceDataPointSidebarView>();
            containerBuilder.RegisterType<DeviceDataPointSidebarViewModel>().As<IDeviceDataPointSidebarViewModel>();
            // Device and variable sidebar view providers both serve IDataPointSidebarViewProvider
            // as singletons. An IEnumerable returns the device provider and then the variable
            // provider; a plain resolve returns the variable provider.
            containerBuilder.RegisterType<DeviceDataPointSidebarViewProvider>().As<IDataPointSidebarViewProvider>().SingleInstance();
            containerBuilder.RegisterType<VariableDataPointSidebarViewProvider>().As<IDataPointSidebarViewProvider>().SingleInstance();
            // Per dependency: resolving IDeviceDataPointFlatListViewModelProducer and
            // IChannelProvider gives two different producer objects.
            containerBuilder.RegisterType<DeviceDataPointFlatListViewModelProducer>().As<IDeviceDataPointFlatListViewModelProducer>().As<IChannelProvider>();
            containerBuilder.RegisterType<NoDeviceAssignedDialogViewModel>().As<INoDeviceAssignedDialogViewModel>();
            // The nested variant of the dialog view model has its own interface.
            containerBuilder.RegisterType<NoDeviceAssignedDialogViewModel.NoDeviceAssignedDialogViewModelWithNavigateDirectlyToDevice>().As<INoDeviceAssignedDialogViewModelWithNavigateDirectlyToDevice>();
            containerBuilder.RegisterType<NoDeviceAssignedDialog>().Named<System.Windows.Window>("NoDeviceAssignedDialog");
            // Serves IDialogBase both by default and under the key MessageDialogViewModel. It is
            // separate from the class-only MessageDialogViewModel registration in LoadCommonTypes.
            containerBuilder.RegisterType<MessageDialogViewModel>().As<IDialogBase>().Named<IDialogBase>("MessageDialogViewModel");
            containerBuilder.RegisterType<InternalDataPointViewModelCollectionFactory>().As<IInternalDataPointViewModelCollectionFactory>();

            containerBuilder.RegisterType<RegionViewModelService>().As<IRegionViewModelService>();
            containerBuilder.RegisterType<DefaultCancelDialogViewModel>().As<IDefaultCancelDialogViewModel>();
            // Open generic mappings: each interface closes its class with the same type argument,
            // e.g. IMustHaveOnlineDeviceViewModelIncarnatorDecorator<X> resolves to
            // MustHaveOnlineDeviceViewModelIncarnator<X>.
            containerBuilder.RegisterGeneric(typeof(MustHaveDevicesViewModelIncarnatorDecorator<>)).As(typeof(IMustHaveDevicesViewModelIncarnatorDecorator<>));
            containerBuilder.RegisterGeneric(typeof(MustHavePairedDeviceViewModelIncarnator<>)).As(typeof(IMustHavePairedDeviceViewModelIncarnatorDecorator<>));
            containerBuilder.RegisterGeneric(typeof(MustHaveOnlineDeviceViewModelIncarnator<>)).As(typeof(IMustHaveOnlineDeviceViewModelIncarnatorDecorator<>));
            containerBuilder.RegisterType<TagIncarnator>();
            // Registered as itself only, so callers resolve
            // SelectItemViewModelIncarnatorDecorator<T> by its class.
            containerBuilder.RegisterGeneric(typeof(SelectItemViewModelIncarnatorDecorator<>));
            containerBuilder.RegisterType<DataPointViewFetcher>().As<IDataPointViewFetcher>();
            // Device control view model is new per resolve and externally owned.
            containerBuilder.RegisterType<DataPointDeviceControlViewModel>()
                .As<IDataPointDeviceControlViewModel>()
                .ExternallyOwned();
            // The host view model is a singleton that Autofac does not dispose; the host view
            // below is per dependency and externally owned.
            containerBuilder.RegisterType<DataPointHostViewModel>()
                .As<IDataPointHostViewModel>()
                .SingleInstance()
                .ExternallyOwned();
            containerBuilder.RegisterType<DataPointHost>()
                .ExternallyOwned();
            containerBuilder.RegisterType<DataPointLocalizationViewModel>()
                .As<IDataPointLocalizationViewModel>()
                .ExternallyOwned();
            containerBuilder.RegisterType<DataPointTypeViewModel>()
                .As<IDataPointTypeViewModel>()
                .ExternallyOwned();
            // Value and scene config factories are per dependency.
            containerBuilder.RegisterType<DataPointValueViewModelFactory>()
                .As<IDataPointValueViewModelFactory>();
            containerBuilder.RegisterType<SceneDpConfigValuesViewModelFactory>()
                .As<ISceneDpConfigValuesViewModelFactory>();
        }

        private void LoadChangeLogTypes(ContainerBuilder containerBuilder)
        {
            // ChangeLogView is keyed "ChangeLogView" under object and is also registered by class
            // a few lines down; these are separate per-dependency components.
            containerBuilder.RegisterType<ChangeLogView>()
               .Named<object>("ChangeLogView");
            // Creates change log item view models from undo/redo models; it serves the
            // Universal.Interfaces creator interface for that pair.
            containerBuilder.RegisterType<ChangeLogItemViewModelFactory>().As<Universal.Interfaces.IViewModelCreator<Contracts.UndoRedo.IUndoRedoModel, IChangeLogItemViewModel>>();
            containerBuilder.RegisterType<ChangeLogItemViewModelCollectionFactory>().As<IChangeLogItemViewModelCollectionFactory>();
            containerBuilder.RegisterType<ChangeLogItemViewModelCollection>().As<IChangeLogItemViewModelCollection>();
            containerBuilder.RegisterType<ChangeLogView>();
            // Keyed "LastChanged", which differs from the class name LastProjectChanged, so
            // resolving with the class name as the key finds nothing.
            containerBuilder.RegisterType<LastProjectChanged>()
               .Named<object>("LastChanged");
        }

        private void LoadGeneralUpdatesTypes(ContainerBuilder containerBuilder)
        {
            // The service and list view model are shared, while item view models and their factory
            // are per dependency.
            containerBuilder.RegisterType<ReleasedUpdatesService>().As<IReleasedUpdatesService>().SingleInstance();
            containerBuilder.RegisterType<ReleasedUpdatesViewModel>().As<IReleasedUpdatesViewModel>().SingleInstance();
            containerBuilder.RegisterType<ReleasedUpdateItemViewModel>().As<IReleasedUpdateItemViewModel>();
            containerBuilder.RegisterType<ReleasedUpdateItemViewModelFactory>().As<IReleasedUpdateItemViewModelFactory>();
            // Update list view keyed by a literal name under object.
            containerBuilder.RegisterType<UpdateListView>()
               .Named<object>("UpdateListView");
        }

        private void LoadNavigationTypes(ContainerBuilder containerBuilder)
        {
            // The incarnator open generics are told apart by arity: IViewModelIncarnator<T> closes
            // ContextFreeViewModelIncarnator<T>, and IViewModelIncarnator<T1, T2> closes
            // ViewModelIncarnator<T1, T2>.
            containerBuilder.RegisterGeneric(typeof(ContextFreeViewModelIncarnator<>))
                .As(typeof(Universal.Interfaces.Core.IViewModelIncarnator<>));
            containerBuilder.RegisterGeneric(typeof(ViewModelIncarnator<,>))
                .As(typeof(Universal.Interfaces.Core.IViewModelIncarnator<,>));
            // IDataPointContainerViewModelIncarnator<T> resolves to
            // DataPointContainerViewModelIncarnator<T> for the same T.
            containerBuilder.RegisterGeneric(typeof(DataPointContainerViewModelIncarnator<>))
               .As(typeof(IDataPointContainerViewModelIncarnator<>));
            // The QuickNavigation dialog is pinned to its IQuickNavigationViewModel constructor.
            // Since that view model is a singleton, every dialog instance receives the same view
            // model.
            containerBuilder.RegisterType<Dialogs.QuickNavigation>()
               .UsingConstructor(typeof(IQuickNavigationViewModel))
                .ExternallyOwned();
            containerBuilder.RegisterType<QuickNavigationViewModel>().As<IQuickNavigationViewModel>()
                .SingleInstance();
            // The back item also serves IQuickNavigationItemViewModel; it is the last registration
            // of that service among this module's helpers.
            containerBuilder.RegisterType<QuickNavigationBackViewModel>().As<IQuickNavigationBackViewModel>()
                .As<IQuickNavigationItemViewModel>();
            containerBuilder.RegisterType<QuickNavigationDisplayItemViewModel>().As<IQuickNavigationDisplayItemViewModel>();
        }

        private void LoadDeviceTypes(ContainerBuilder containerBuilder)
        {
            // Device view model collection and its factory are per dependency.
            containerBuilder.RegisterType<DeviceViewModelCollection>().As<IDeviceViewModelCollection>();
            containerBuilder.RegisterType<DeviceViewModelCollectionFactory>().As<IDeviceViewModelCollectionFactory>();
            // Both As calls name the same Contracts interface, so the component serves one
            // service.
            containerBuilder.RegisterType<DeviceViewModel>().As<Contracts.Device.ViewModel.IDeviceViewModel>().As<Contracts.Device.ViewModel.IDeviceViewModel>();
            // Device dialogs keyed by literal names under Window.
            containerBuilder.RegisterType<SelectDeviceDialog>()
               .Named<System.Windows.Window>("SelectDeviceDialog");
            containerBuilder.RegisterType<DevicePairNoteDialog>()
               .Named<System.Windows.Window>("DevicePairNoteDialog");
            containerBuilder.RegisterType<AssigningDeviceDialog>()
               .Named<System.Windows.Window>("AssigningDeviceDialog");
        }

        private void LoadReportTypes(ContainerBuilder builder)
        {
            // Report information, generic source and value data source factory are per dependency.
            builder.RegisterType<ReportInformation>().As<IReportInformation>();
            builder.RegisterType<GenericReportSource>().As<IGenericReportSource>();
            builder.RegisterType<ReportValueDataSourceFactory>().As<IReportValueDataSourceFactory>();

            // Report settings are shared container-wide, while the report processor wrapper is per
            // dependency.
            builder.RegisterType<ReportSettings>().As<IReportSettings>().SingleInstance();
            builder.RegisterType<ReportProcessorWrapper>().As<IReportProcessor>();
        }

        private void LoadEventingTypes(ContainerBuilder containerBuilder)
        {
            // ShowPropertyHintProvider is the only IEventAfterCreationProvider registered in this
            // module.
            containerBuilder.RegisterType<ShowPropertyHintProvider>().As<IEventAfterCreationProvider>();
        }

        private void LoadLicensingTypes(ContainerBuilder containerBuilder)
        {
            // Licensing dialog factory and view model are per dependency.
            containerBuilder.RegisterType<DeviceFeatureLicensingDialogFactory>().As<IDeviceFeatureLicensingDialogFactory>();
            containerBuilder.RegisterType<DeviceFeatureLicensingDialogViewModel>().As<IDeviceFeatureLicensingDialogViewModel>();
            // The key comes from DeviceFeatureLicensingDialogViewModel.DialogName, so registration
            // and lookup can share that constant.
            containerBuilder.RegisterType<DeviceFeatureLicensingDialogView>()
               .Named<System.Windows.Window>(DeviceFeatureLicensingDialogViewModel.DialogName);
            // License package tile view model and its factory are per dependency, as is the
            // pairing and licensing service.
            containerBuilder.RegisterType<LicensePackageTileViewModelFactory>().As<ILicensePackageTileViewModelFactory>();
            containerBuilder.RegisterType<LicensePackageTileViewModel>().As<ILicensePackageTileViewModel>();
            containerBuilder.RegisterType<PairingAndLicensingService>().As<IPairingAndLicensingService>();
        }

        private void LoadImportTypes(ContainerBuilder builder)
        {
            // Result dialogs are keyed under Window.
            builder.RegisterType<ProjectCreationResultDialog>()
                .Named<System.Windows.Window>("ProjectCreationResultDialog");

            // Processing views are keyed under UserControl, not Window:
            // ResolveNamed<UserControl>("FileImportProcessingView") finds this one, while a Window
            // lookup with the same key finds nothing.
            builder.RegisterType<FileImportProcessingView>()
                .Named<System.Windows.Controls.UserControl>("FileImportProcessingView");

            builder.RegisterType<FileImportResultDialog>()
                .Named<System.Windows.Window>("FileImportResultDialog");

            builder.RegisterType<ImportFromDeviceProcessingView>()
                .Named<System.Windows.Controls.UserControl>("ImportFromDeviceProcessingView");
        }
    }
}
