/*
 * Backs the sidebar for one physical device model. It mirrors the model's names, installer notes,
 * credentials, firmware version and IP configuration into bindable properties and validates edits
 * into the errors container. Accepted edits are written back through a short-lived repository, and
 * name changes are also pushed to the device connection. The constructor stores the services,
 * resolves the device connection from the pool by device id, and registers observers so that
 * model, connection-state, location, zone and visualization changes raise change notifications.
 * When the connection goes offline or reports a configuration change, TriggerUpdateConfiguration
 * reads the device's IP configuration under a semaphore and replaces Ipconfiguration. Async work
 * started by the constructor and the IP commands is kept in a task list, so callers can await the
 * view model itself through GetAwaiter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.Credentials;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Localization;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.ScanCertificate;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Interactivity.DialogHelper;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Models;
using Prism.Interactivity.InteractionRequest;
using ConnectionCommandResult = Selsatia.Sollemex.Core.Contracts.GdsApi.IConnectionCommandResult<Selsatia.Sollemex.Core.Contracts.GdsApi.Responses.IGdsResponseForGetDeviceConfiguration>;
using IDeviceParameterViewModelFactory = Selsatia.Sollemex.Core.Contracts.Parameter.IDeviceParameterViewModelFactory;
using IViewController = Selsatia.Sollemex.Core.Contracts.IViewController;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ViewModel {
    /// <summary>
    /// Combines the Get/Set property store and ErrorsContainer of ValidatableBindableBase with
    /// IDataErrorInfo. Bindings read the first error of each property through the indexer, and the
    /// first error overall through Error.
    /// </summary>
    [SuppressMessage("ReSharper", "ImplicitlyCapturedClosure")]
    public class SelsatiaDeviceSideBarViewModel :
        ValidatableBindableBase,
        ISelsatiaDeviceSideBarViewModel,
        IDataErrorInfo,
        INotifyActionPerformed {
        /// <summary>
        /// Upper bound for installer notes, checked by ValidateInstallerNotes. For example, 281
        /// characters records an error and 280 does not. A null value records no error, because the
        /// lifted comparison `null &gt; 280` is false.
        /// </summary>
        private const int MaxNotesLength = 280;
        private readonly IStatefulConnectionPool connectionPool;
        private readonly Lazy<string> imagePath;
        private readonly ILocalizationService localizationService;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly ISaveIpOperation ipconfigurationOperation;
        private readonly ISaveTimeConfigurationOperation saveTimeConfigurationOperation;
        private readonly ITimeZoneProvider timeZoneProvider;
        private readonly IBuildingAndDevicesViewConfiguration viewConfiguration;
        private readonly IZoneService zoneProvider;
        private readonly Func<IIpConfiguration> createIpConfiguration;
        /// <summary>
        /// Holds the observer on the current connection's State. SetDeviceConnection disposes this
        /// host, when it is disposable, before registering the observer for a new connection.
        /// </summary>
        private readonly IWeakEventListenerHost deviceStateObserver = new WeakEventListenerHost();
        private readonly Func<IDialogBase> messageDialogCreator;
        private readonly IDeviceErrorCodeLocalizationService deviceErrorCodeLocalizationService;
        private readonly IApplicationSettingsRepository<IVisualizationApplicationSettingsModel> visuSettingsRepository;
        private readonly IPackageDisplayInformationService packageDisplayInformationService;
        /// <summary>
        /// Starts with a count of one, so only one TriggerUpdateConfiguration that entered the
        /// semaphore reads and applies the device configuration at a time.
        /// </summary>
        private readonly SemaphoreSlim updateDeviceConnectionInfoLock = new SemaphoreSlim(1);
        private readonly IDeviceSideBarService deviceSideBarService;
        /// <summary>
        /// Tasks that GetAwaiter waits for. The IP command handlers add their task before awaiting
        /// it and remove it afterwards. The initial SetDeviceConnection task is added once and
        /// stays in the list.
        /// </summary>
        private readonly IList<Task> tasks = new List<Task>();
        private readonly Func<ISlotHostModel, ISlotTableHostViewModel> slotTableHostViewModelCreator;
        private readonly IPropertyValidator nameValidator;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IDeviceCredentialsService deviceCredentialsService;
        private readonly IScanSessionService scanSessionService;
        private readonly IViewController viewController;
        private readonly ISidebarLocalizationHelper sidebarLocalizationHelper;
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(SelsatiaDeviceSideBarViewModel));
        /// <summary>
        /// Copied from the visualization sub-device's IsVisuMaster by UpdateVisuSubDevice; it has
        /// no other writer.
        /// </summary>
        private bool isVisuMaster;
        /// <summary>
        /// Rebuilt by UpdateDeviceLocation whenever the device's locations change, so the next read
        /// of AssociatedZones loads the zones again for the new location.
        /// </summary>
        private Lazy<IObservableCollection<IZoneModel>> associatedZones;
        /// <summary>
        /// Plain backing field rather than the Get/Set store, so the Name setter controls the order
        /// of validation and notification itself.
        /// </summary>
        private string name;
        /// <summary>
        /// Edited notes text, kept apart from Model.InstallerNotes until
        /// ExecuteUpdateInstallerNotes saves it.
        /// </summary>
        private string installerNotes;

        /// <summary>
        /// The order of steps matters. Model must be set before the name fields, observers and
        /// lookups read it. Ipconfiguration is created first because IsDhcpOn and CanSubmitIp read
        /// through it. SetDeviceConnection assigns DeviceConnection before its first await, so the
        /// connection is available when the constructor checks it further down.
        /// </summary>
        public SelsatiaDeviceSideBarViewModel(IPhysicalDeviceModel model,
                                          ISaveIpOperation ipconfigurationOperation,
                                          IPropertyValidator nameValidator,
                                          IRepositoryFactory repositoryFactory,
                                          InteractionRequest<DialogConfirmation> dialogConfirmationInteractionRequest,
                                          IPropertyObserverFactory propertyObserverFactory,
                                          ITimeZoneProvider timeZoneProvider,
                                          ISaveTimeConfigurationOperation saveTimeConfigurationOperation,
                                          IZoneService zoneProvider,
                                          IBuildingAndDevicesViewConfiguration viewConfiguration,
                                          IStatefulConnectionPool connectionPool,
                                          ISetCategoryAndTypeService setCategoryAndTypeService,
                                          Func<IIpConfiguration> createIpConfiguration,
                                          Func<IDialogBase> messageDialogCreator,
                                          IDeviceErrorCodeLocalizationService deviceErrorCodeLocalizationService,
                                          IApplicationSettingsRepository<IVisualizationApplicationSettingsModel> visuSettingsRepository,
                                          IPackageDisplayInformationService packageDisplayInformationService,
                                          IDeviceParameterViewModelFactory deviceParameterViewModelFactory,
                                          IProjectNavigation projectNavigation,
                                          Func<IPhysicalDeviceModel, IDeviceSideBarService> deviceSideBarServiceCreator,
                                          ILocalizationService localizationService,
                                          IImageProvider imageProvider,
                                          Func<ISlotHostModel, ISlotTableHostViewModel> slotTableHostViewModelCreator,
                                          IDevicesCollectionProvider devicesCollectionProvider,
                                          IDeviceCredentialsService deviceCredentialsService,
                                          IScanSessionService scanSessionService,
                                          IViewController viewController,
                                          ISidebarLocalizationHelper sidebarLocalizationHelper) {
            this.createIpConfiguration = createIpConfiguration;
            // The Ipconfiguration setter drops null, so a missing factory or a null result leaves
            // the property at its default.
            Ipconfiguration = createIpConfiguration?.Invoke();
            this.timeZoneProvider = timeZoneProvider;
            // Preselects the first time zone the provider lists; this is null when the list is
            // empty.
            SelectedTimeZone = TimeZones.FirstOrDefault();
            this.connectionPool = connectionPool;
            this.ipconfigurationOperation = ipconfigurationOperation;
            this.saveTimeConfigurationOperation = saveTimeConfigurationOperation;
            this.zoneProvider = zoneProvider;
            this.viewConfiguration = viewConfiguration;
            this.nameValidator = nameValidator;
            this.repositoryFactory = repositoryFactory;
            DialogConfirmationInteractionRequest = dialogConfirmationInteractionRequest;
            this.messageDialogCreator = messageDialogCreator;
            this.deviceErrorCodeLocalizationService = deviceErrorCodeLocalizationService;
            this.visuSettingsRepository = visuSettingsRepository;
            this.packageDisplayInformationService = packageDisplayInformationService;
            this.deviceSideBarService = deviceSideBarServiceCreator?.Invoke(model);
            this.localizationService = localizationService;
            this.slotTableHostViewModelCreator = slotTableHostViewModelCreator;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.deviceCredentialsService = deviceCredentialsService;
            this.scanSessionService = scanSessionService;
            this.viewController = viewController;
            this.sidebarLocalizationHelper = sidebarLocalizationHelper;
            Model = model;
            // Assigned to the field rather than through the Name setter, so building the view
            // model does not run the name validation or the uniqueness check.
            name = Model.EntityName;
            LogicalName = Model.LogicalName;
            // Zones are loaded only on the first read of AssociatedZones, which also registers
            // their collection observer at that point.
            associatedZones = new Lazy<IObservableCollection<IZoneModel>>(LoadAssociatedZonesProperty);

            // Observes the device's locations; each change replaces the lazy zones and re-raises
            // SelectedSecurityArea.
            LoadAssociatedLocationsProperty();

            // Keeps the bindable credentials text in step with the model whenever
            // DeviceCredentialsContent changes on the model.
            PropertyObserverFactory.CreateStatic(model, nameof(model.DeviceCredentialsContent), m => DeviceCredentials = m.DeviceCredentialsContent).Register(this);

            OpenScanViewCommand = new RelayCommand(_ => OpenScanView());
            SaveDeviceCredentialsCommand = new RelayCommand(_ => SaveDeviceCredentials());
            UpdateDateTimeConfigurationCommand = new RelayCommand(_ => SaveTimeConfiguration());
            // Whether disconnecting is allowed is decided by the sidebar service for the
            // connection that is current when the command is queried.
            DisconnectFromDeviceCommand = new RelayCommand(
                param => this.deviceSideBarService.DisconnectFromDevice(),
                param => this.deviceSideBarService.CanDisconnectFromDevice(DeviceConnection)
            );
            // Saving is enabled only while no error is recorded for Name. ValidateEntityName
            // records errors for empty, whitespace-only and non-unique names.
            SaveEntityNameCommand = new RelayCommand(
                _ => SaveEntityNameToModel(),
                o => !ErrorsContainer.GetErrors(() => Name).Any()
            );
            SaveLogicalNameCommand = new RelayCommand(
                _ => SaveLogicalNameToModel(),
                o => !ErrorsContainer.GetErrors(() => LogicalName).Any()
            );
            NavigateToFirmwareSettingsCommand = new RelayCommand(_ => projectNavigation.ToFirmwareSettings());
            SaveInstallerNodesCommand = new RelayCommand(_ => ExecuteUpdateInstallerNotes());
            // The submit task is added to the task list before it is awaited, so awaiting the view
            // model during a submit also waits for the save and any error dialog.
            SubmitIpCommand = new RelayCommand(async _ => {
                Task submitTask = SubmitIp();
                tasks.Add(submitTask);
                await submitTask.ConfigureAwait(false);
                tasks.Remove(submitTask);
            }, _ => CanSubmitIp());
            UpdateIpConfigurationCommand = new RelayCommand(async c => {
                Task updateTask = TriggerUpdateConfiguration();
                tasks.Add(updateTask);
                await updateTask.ConfigureAwait(false);
                tasks.Remove(updateTask);
            });
            // ShowSecurity is computed from the view configuration, so it must be re-raised when
            // ShowSecurityAreas toggles.
            propertyObserverFactory
                .Create(viewConfiguration, nameof(viewConfiguration.ShowSecurityAreas), config => {
                    RaisePropertyChanged(nameof(ShowSecurity));
                })?.Register(this);
            // A change of DeviceId switches to that device's connection from the pool and
            // re-evaluates the connection state.
            propertyObserverFactory
                .Create(Model, () => Model.DeviceId, async changedModel => { await SetDeviceConnection(changedModel).ConfigureAwait(false); })
                ?.Register(this);
            // Runs synchronously up to its first await, so DeviceConnection is already assigned
            // when this call returns. The later connection subscription and the IP refresh depend
            // on that.
            this.tasks.Add(SetDeviceConnection(model));
            // Sets ShowVisuMaster and, when a visualization sub-device exists, IsVisuMaster,
            // together with their observers.
            InitializeVisualizationContext(propertyObserverFactory);
            propertyObserverFactory
                .Create(Model, () => Model.LogicalName, changedModel => { UpdateLogicalNameProperty(); })
                ?.Register(this);
            propertyObserverFactory
                .Create(Model, () => Model.EntityName, changedModel => { UpdateEntityNameProperty(); })
                ?.Register(this);
            propertyObserverFactory
                .Create(Model, () => Model.FirmwareVersion, _ => { RaisePropertyChanged(nameof(CurrentVersion)); })
                ?.Register(this);
            // The service comes from an optional factory and may be null, so this call is guarded.
            this.deviceSideBarService?.ShowTagDependentViewFragments();

            // The success callback stores the resolved category; the failure callback does
            // nothing, so Category keeps its previous value.
            setCategoryAndTypeService.SetCategoryAndType(model, category => { Category = category; }, _ => { }, this);

            // Subscribes to configuration changes reported by the connection that is current at
            // construction and re-reads the IP configuration on each one.
            IStatefulDeviceConnection connection = DeviceConnection;
            if (connection != null) {
                connection.OnDeviceConfigurationChanged += async () => {
                    await TriggerUpdateConfiguration().ConfigureAwait(false);
                };
            }

            ParameterViewModels = deviceParameterViewModelFactory.Create(model);

            if (ParameterViewModels != null) {
                // Sorts the default collection view by each parameter's Model.Index in ascending
                // order, so the view lists parameters by index whatever order the factory
                // returned.
                CollectionViewSource.GetDefaultView(ParameterViewModels).SortDescriptions.Add(new SortDescription("Model.Index", ListSortDirection.Ascending));
            }

            // Starts the editable notes from the stored notes; ObserveInstallerNotes keeps them in
            // step with later model changes.
            installerNotes = Model.InstallerNotes;

            ObserveInstallerNotes();
            // Product name and order number are looked up asynchronously. The model's own product
            // information value is passed alongside, and the callback writes the looked-up result
            // into the bindable property.
            new NotifyTaskCompletion<string>(GetProductNameAsync(), Model.ProductInformation?.ProductName, c => ProductName = c);
            new NotifyTaskCompletion<string>(GetProductOrderNumberAsync(), Model.ProductInformation?.ProductNumber, c => OrderNumber = c);

            // The image path is resolved once, on the first read of ImagePath.
            this.imagePath = new Lazy<string>(() => imageProvider.GetDeviceImagePath(Model));

            // Creates SlotTableHost only when a KNX sub-device with slot definitions exists.
            InitSlotHost();
        }

        public event EventHandler<NotifyActionPerformedEventArgs> Notification;

        public string ActionMessage => Selsatia.Sollemex.Resources.Resources.NtpNotificationMessage;

        public string DeviceCredentialsLabelText => sidebarLocalizationHelper.GetDeviceCredentialsLabelText(Model.Type);

        public string ProjectId {
            get => Get<string>();
            private set => Set(value);
        }

        /// <summary>
        ///     Show Visualization.
        /// </summary>
        public bool ShowVisuMaster {
            // Written by InitializeVisualizationContext and by the observer on the visualization
            // settings' IsActive.
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        ///     Visu Info
        /// </summary>
        public bool IsVisuMaster => isVisuMaster;

        /// <summary>
        ///     Zugeordnete Bereiche.
        /// </summary>
        public IObservableCollection<IZoneModel> AssociatedZones => associatedZones.Value;

        /// <summary>
        ///     IP Adresse.
        /// </summary>
        public string IpAddress => DeviceConnection.IsOffline
            ? string.Format(Selsatia.Sollemex.Resources.Resources.IpAddressRepresentationWhenOffline, DeviceConnection.IpString, Model.IpConfiguration.IpAddress)
            : DeviceConnection.IpString;

        /// <summary>
        /// Reading this property also updates the errors container. It clears its own error, and a
        /// paired, online device whose firmware differs from the model's gets an error plus a
        /// combined text. For example, with model version 2.1.0 and device version 2.2.0, both
        /// versions appear in the text. In every other case it shows the model's version in three
        /// segments.
        /// </summary>
        public string CurrentVersion {
            get {
                ErrorsContainer.ClearErrors(() => CurrentVersion);

                if (IsPaired && !DeviceConnection.IsOffline) {
                    Version actualFirmwareVersion = this.deviceSideBarService.GetPhysicalDeviceFirmware();
                    if (!Model.FirmwareVersion.Equals(actualFirmwareVersion)) {
                        ErrorsContainer.SetErrors(
                            () => CurrentVersion,
                            new[] {
                                string.Format(
                                    Selsatia.Sollemex.Resources.Resources.FirmwareUpdateRequiredVersionText,
                                    actualFirmwareVersion.ToThreeSegmentsVersionString(),
                                    Model.FirmwareVersion.ToThreeSegmentsVersionString())
                            });

                        return string.Format(
                            Selsatia.Sollemex.Resources.Resources.FirmwareUpdateRequiredVersion,
                            actualFirmwareVersion.ToThreeSegmentsVersionString(),
                            Model.FirmwareVersion.ToThreeSegmentsVersionString()
                        );
                    }
                }

                return Model.FirmwareVersion.ToThreeSegmentsVersionString();
            }
        }

        /// <summary>
        /// The suffix comes from the display information of the model's package.
        /// </summary>
        public string FirmwareVersionSuffix => packageDisplayInformationService.GetDisplayInformation(Model.PackageId).Suffix;

        /// <summary>
        ///     Verwaltet den Anzeigetest für den Status des Gerätes.
        /// </summary>
        public string DeviceStatusLabel {
            // Only the Offline and UnAuthorized states have a text. Connecting,
            // ConnectionEstablished and every other state return null.
            get {
                switch (DeviceConnection.State) {
                    case ConnectionState.Offline:
                        return Selsatia.Sollemex.Resources.Resources.DeviceIsOffline;
                    case ConnectionState.UnAuthorized:
                        return Selsatia.Sollemex.Resources.Resources.DeviceIsPasswordProtected;
                    default:
                        return null;
                }
            }
        }

        public InteractionRequest<DialogConfirmation> DialogConfirmationInteractionRequest {
            get => Get<InteractionRequest<DialogConfirmation>>();
            private set => Set(value);
        }

        public ICommand DisconnectFromDeviceCommand { get; }

        /// <summary>
        ///     Verwaltet den ersten Fehler im ErrorsContainer.
        /// </summary>
        public string Error {
            // Returns the first message of the first property that has errors, or an empty string
            // when no property has any.
            get {
                if (!ErrorsContainer.HasErrors) {
                    return string.Empty;
                }

                return ErrorsContainer.GetAllErrors().First().Value.First();
            }
        }

        public string HelpChapter => "main/Devices/DevicemanagerProperties.htm#DeviceManagerProperties";

        /// <summary>
        ///     Setzt sich aus den aktuellen Werten des SelsatiaDeviceSideBarViewModels zusammen.
        /// </summary>
        public IIpConfiguration Ipconfiguration {
            get => Get<IIpConfiguration>();
            // Null is ignored, so an existing configuration is never cleared. IpAddress and
            // IsDhcpOn are raised as well, because they are read from this object.
            set {
                if (value != null) {
                    Set(value);
                    RaisePropertyChanged(() => Ipconfiguration);
                    RaisePropertyChanged(() => IpAddress);
                    RaisePropertyChanged(() => IsDhcpOn);
                }
            }
        }

        public IEnumerable<IParameterViewModel> ParameterViewModels { get; }

        /// <summary>
        /// False when the factory returned null or an empty sequence.
        /// </summary>
        public bool ShowParameters => ParameterViewModels?.Any() == true;

        /// <summary>
        ///     Default Gateway Validität.
        /// </summary>
        public bool IsDefaultGatewayValid {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        ///     Verbindung mit DHCP.
        /// </summary>
        public bool IsDhcpOn {
            // Reads and writes go straight through to the current Ipconfiguration object, so
            // replacing that object changes this value too.
            get => Ipconfiguration.Dhcp;
            set {
                // Turning DHCP off starts a refresh with retainDhcp false. The refresh reads the
                // device's current static addresses into a new configuration whose Dhcp is false.
                // The call is not awaited, so the flag below is set before the refresh finishes.
                if (value == false) {
                    TriggerUpdateConfiguration(false);
                }

                Ipconfiguration.Dhcp = value;
                RaisePropertyChanged(nameof(IsDhcpOn));
            }
        }

        /// <summary>
        ///     IP Address Validität.
        /// </summary>
        public bool IsIpValid {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        ///     Primary Dns Validität.
        /// </summary>
        public bool IsPrimaryDnsValid {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        ///     Prüft, ob gesucht wird.
        /// </summary>
        public bool IsSearchingForDiscovery => DeviceConnection.State == ConnectionState.Connecting;

        /// <summary>
        ///     Secondary Dns Validität.
        /// </summary>
        public bool IsSecondaryDnsValid {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        ///     Subnetmask Validität.
        /// </summary>
        public bool IsSubnetmaskValid {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        ///     GdsDevice.
        /// </summary>
        public IPhysicalDeviceModel Model {
            get => Get<IPhysicalDeviceModel>();
            private set => Set(value);
        }

        /// <summary>
        ///     Name des Gerätes.
        /// </summary>
        public string Name {
            get => name;
            set {
                name = value;
                ValidateEntityName(value);
                RaisePropertyChanged(nameof(Name));
            }
        }

        public string LogicalName {
            get => Get<string>();
            set => Set(value);
        }

        public ICommand SaveEntityNameCommand { get; }
        public ICommand SaveLogicalNameCommand { get; }

        /// <summary>
        ///     Kommando, welches das Speichern der Installer Notes anstößt.
        /// </summary>
        public ICommand SaveInstallerNodesCommand { get; }

        /// <summary>
        ///     Verfügbare Sicherheitsbereiche.
        /// </summary>
        public IEnumerable<IZoneModel> SecurityAreas => this.zoneProvider.GetAllZones<IZoneModel>();

        /// <summary>
        ///     Zugeordneter Sicherheitsbereich.
        /// </summary>
        public IZoneModel SelectedSecurityArea => AssociatedZones?.FirstOrDefault(zone => zone.SubType == TypedElementSubTypeEnum.SecurityArea);

        /// <summary>
        ///     Ausgewählte Zeitzone.
        /// </summary>
        public ITimeZone SelectedTimeZone {
            get => Get<ITimeZone>();
            set => Set(value);
        }

        /// <summary>
        ///     Zeigt an, ob das Statuslabel des Gerätes angezeigt wird.
        /// </summary>
        public bool ShowDeviceStatusLabel {
            // True for every state except ConnectionEstablished and Connecting, for example
            // Offline or UnAuthorized. It uses the same states as DeviceStatusLabel, which has
            // text only for Offline and UnAuthorized.
            get {
                ConnectionState c = DeviceConnection.State;
                if (c.Equals(ConnectionState.ConnectionEstablished)) {
                    return false;
                }

                return !c.Equals(ConnectionState.Connecting);
            }
        }

        /// <summary>
        ///     Verwaltet die Anzeige des Editors für die IP Konfiguration.
        /// </summary>
        public bool ShowIpConfigurationEditor {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        ///     Verwaltet die Sichtbarkeit des Security.
        /// </summary>
        public Visibility ShowSecurity => viewConfiguration.ShowSecurityAreas ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        ///     Kommando, welches das Speichern der IP Konfiguration anstößt.
        /// </summary>
        public ICommand SubmitIpCommand { get; }

        /// <summary>
        ///     Check, ob die Serverkonfiguration ausgewählt werden kann.
        /// </summary>
        public bool TimeServerControlIsAvailble => !ShowDeviceStatusLabel && !IsSearchingForDiscovery;

        /// <summary>
        ///     Alle verfügbaren Zeitzonen.
        /// </summary>
        public IEnumerable<ITimeZone> TimeZones => timeZoneProvider.AllTimeZones;

        /// <summary>
        ///     Befehl zum Aktualisierung der Zeitkonfiguration.
        /// </summary>
        public ICommand UpdateDateTimeConfigurationCommand { get; }

        /// <summary>
        ///     Kommando, welches die IP Konfiguration neu lädt und setzt.
        /// </summary>
        public ICommand UpdateIpConfigurationCommand { get; }

        public ICommand NavigateToFirmwareSettingsCommand { get; }

        /// <summary>
        /// Names are read-only unless the feature toggle "LogicalNameIsEditable" is on.
        /// </summary>
        public bool LogicalNameReadOnly => !FeatureToggle.Instance["LogicalNameIsEditable"];

        public string Category {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Makes the view model awaitable. Task.WhenAll copies the list when it is called, so tasks
        /// added after the await starts are not waited for.
        /// </summary>
        public TaskAwaiter GetAwaiter() => Task.WhenAll(tasks).GetAwaiter();

        /// <summary>
        /// A device counts as paired once the model has a non-empty DeviceId; CurrentVersion
        /// compares firmware only in that case.
        /// </summary>
        public bool IsPaired => !string.IsNullOrEmpty(Model?.DeviceId);

        /// <summary>
        ///     Verwaltet den Permanentkommentar eines Devices.
        /// </summary>
        public string InstallerNotes {
            get => installerNotes;
            // Only ShowWatermark is raised here. The InstallerNotes notification comes from the
            // model observer, and nothing is saved until the save command runs.
            set {
                installerNotes = value;
                ValidateInstallerNotes(value);
                RaisePropertyChanged(nameof(ShowWatermark));
            }
        }

        /// <summary>
        /// The watermark shows while the edited notes are null or empty, not the stored notes.
        /// </summary>
        public bool ShowWatermark => string.IsNullOrEmpty(installerNotes);

        public string OrderInformationSingleString { get; set; }

        public string ImagePath => imagePath.Value;

        /// <summary>
        /// Written only by the async lookup started in the constructor.
        /// </summary>
        public string OrderNumber { get => Get<string>(); private set => Set(value); }

        public string ProductName { get => Get<string>(); private set => Set(value); }

        public string DeviceCredentialsInfoHyperlinkTarget => sidebarLocalizationHelper.GetHelpChapter(Model.Type);

        /// <summary>
        /// Bound to the credentials editor. The model observer overwrites it whenever
        /// DeviceCredentialsContent changes.
        /// </summary>
        public string DeviceCredentials {
            get => Get<string>();
            set => Set(value);
        }

        public ICommand OpenScanViewCommand { get; }
        public ICommand SaveDeviceCredentialsCommand { get; }

        /// <summary>
        /// Handed to the view as a validator. It returns the service's error message, and that
        /// message is also stored as the DeviceCredentials error.
        /// </summary>
        public Func<string, string> DeviceCredentialsValidation => ValidateDeviceCredentials;

        /// <summary>
        /// Stays null when there is no KNX sub-device or when that sub-device has no slots.
        /// </summary>
        public ISlotTableHostViewModel SlotTableHost { get; private set; }

        /// <summary>
        /// Replaced by SetDeviceConnection whenever the model's DeviceId changes; status texts and
        /// the IP refresh read it.
        /// </summary>
        private IStatefulDeviceConnection DeviceConnection { get; set; }

        /// <summary>
        /// IDataErrorInfo lookup: the first error recorded for the column, or null when there is
        /// none.
        /// </summary>
        public string this[string columnName] => ErrorsContainer.GetErrors(columnName).FirstOrDefault();

        /// <summary>
        /// Raises Notification with this view model as the sender; SaveTimeConfiguration uses it to
        /// report a completed save.
        /// </summary>
        public void OnNotification(NotifyActionPerformedEventArgs e) {
            Notification?.Invoke(this, e);
        }

        /// <summary>
        /// Either the device uses DHCP, or every static field is filled in and marked valid.
        /// </summary>
        private bool CanSubmitIp() {
            return Ipconfiguration.Dhcp || IsIpConfigurationComplete();
        }

        /// <summary>
        /// Disposes the previous state observer, takes the connection for the device id from the
        /// pool, and evaluates its current state once. Only then does it register an observer for
        /// later State changes, so the initial state is not missed.
        /// </summary>
        private async Task SetDeviceConnection(IPhysicalDeviceModel device) {
            (deviceStateObserver as IDisposable)?.Dispose();
            IStatefulDeviceConnection connection = connectionPool.GetConnection(device.DeviceId);
            DeviceConnection = connection;

            await ConnectionStateChanged(connection).ConfigureAwait(false);

            PropertyObserverFactory.CreateStatic(
                DeviceConnection,
                () => DeviceConnection.State,
                async args => await ConnectionStateChanged(args).ConfigureAwait(false),
                false).Register(deviceStateObserver);
        }

        private async Task ConnectionStateChanged(IStatefulDeviceConnection statefulDeviceConnection) {
            // The status text and the search indicator are read from the connection's state.
            RaisePropertyChanged(nameof(DeviceStatusLabel));
            // The switch below handles only two states. ConnectionEstablished clears errors under
            // "DeviceState", and Offline re-reads the IP configuration. Every other state only
            // raises the notifications above.
            RaisePropertyChanged(nameof(IsSearchingForDiscovery));
            switch (statefulDeviceConnection.State) {
                case ConnectionState.ConnectionEstablished: {
                        ErrorsContainer.ClearErrors("DeviceState");
                        return;
                    }
                case ConnectionState.Offline: {
                        await TriggerUpdateConfiguration().ConfigureAwait(false);
                        return;
                    }
            }
        }

        /// <summary>
        ///     Verwaltet die Validität der IP Konfiguration.
        /// </summary>
        private bool IsIpConfigurationComplete() {
            // The five validity flags are public bindable properties that nothing in this class
            // sets, so their values come from outside. All five text fields must also be
            // non-empty.
            return !string.IsNullOrEmpty(Ipconfiguration.IpAddress) && !string.IsNullOrEmpty(Ipconfiguration.SubnetMask) && !string.IsNullOrEmpty(Ipconfiguration.DefaultGateway) &&
                   !string.IsNullOrEmpty(Ipconfiguration.PrimaryDns) && !string.IsNullOrEmpty(Ipconfiguration.SecondaryDns) && IsDefaultGatewayValid && IsIpValid && IsSubnetmaskValid && IsPrimaryDnsValid &&
                   IsSecondaryDnsValid;
        }

        /// <summary>
        ///     Führt ein Triggern auf Update aus.
        ///     Übernimmt die online liegende Ip Konfiguration als neue Ip
        ///     Konfiguration.
        ///     <param name="retainDhcp">
        ///         Übernahme der DHCP-Einstellung des Gerätes; bei false wird DHCP ausgeschaltet.
        ///     </param>
        ///     .
        /// </summary>
        private async Task TriggerUpdateConfiguration(bool retainDhcp = true) {
            // The wait is capped at one second; an update that times out still runs but does not
            // call Release, so the semaphore count never rises above one.
            bool entered = await updateDeviceConnectionInfoLock.WaitAsync(TimeSpan.FromSeconds(1)).ConfigureAwait(false);
            try {
                // An early return still passes through finally, so the semaphore is released when
                // it was entered.
                if (Model == null) {
                    return;
                }
                // Continues only if the authorization check reports the device as authorized and
                // readable. A null result also stops here.
                if ((await DeviceConnection.CheckAuthorizationAsync(true).ConfigureAwait(false))?.AuthorizedAndReadable != true)
                    return;
                var configuration = await DeviceConnection.GetDeviceConfigurationIpcAsync().ConfigureAwait(false);

                if (!configuration.Success) {
                    Log.Error("Cannot get configuration for device " + Model?.DeviceId);
                    return;
                }

                // The project id reported by the device is kept in the bindable ProjectId.
                ProjectId = configuration.Result.ProjectId;
                IIpConfiguration newCfg = createIpConfiguration.Invoke();
                // DHCP stays on only if the caller keeps it and the device reports it. For
                // example, with the device on DHCP and retainDhcp false, the result is false.
                newCfg.Dhcp = retainDhcp && configuration.Result.IpConfiguration.Dhcp;
                newCfg.IpAddress = configuration.Result.IpConfiguration.IpAddress;
                newCfg.DefaultGateway = configuration.Result.IpConfiguration.DefaultGateway;
                newCfg.SubnetMask = configuration.Result.IpConfiguration.SubnetMask;
                newCfg.PrimaryDns = configuration.Result.IpConfiguration.PrimaryDns;
                newCfg.SecondaryDns = configuration.Result.IpConfiguration.SecondaryDns;
                // A new object is assigned through the setter, which raises Ipconfiguration,
                // IpAddress and IsDhcpOn.
                Ipconfiguration = newCfg;
            }
            finally {
                // Releases only a semaphore this call actually entered; a call that timed out
                // leaves the count unchanged.
                if (entered) {
                    updateDeviceConnectionInfoLock.Release();
                }
            }
        }

        /// <summary>
        /// A repository that is null, or one that returns no locations, leaves the locations
        /// unobserved. The observer on the returned collection stays registered after the
        /// repository is disposed.
        /// </summary>
        private void LoadAssociatedLocationsProperty() {
            using (IRepository repository = repositoryFactory.CreateRepository()) {
                IObservableCollection<ILocationModel> associatedLocations =
                    repository?.GetAssociatedEntities<ILocationModel>(Model, QualifiedNames.Associations.IsLocatedIn);

                if (associatedLocations == null) {
                    return;
                }

                new CollectionObserverFactory()
                .Observe(associatedLocations).OnChangeDo(UpdateDeviceLocation)
                .Register(this);
            }
        }

        /// <summary>
        ///     Lädt die zur Location zugeordneten Sicherheitsbereiche.
        /// </summary>
        private IObservableCollection<IZoneModel> LoadAssociatedZonesProperty() {
            // Zones come from the zone service by the device's location. Null is returned as is,
            // and SelectedSecurityArea then stays null.
            IObservableCollection<IZoneModel> associatedSecurityAreas = this.zoneProvider.GetAssociatedZonesByItsLocation<IZoneModel>(Model);

            if (associatedSecurityAreas == null) {
                return null;
            }

            // Changes in the zone collection re-raise SelectedSecurityArea while a security area
            // is among the zones.
            new CollectionObserverFactory()
                .Observe(associatedSecurityAreas).OnChangeDo(UpdateSelectedSecurityArea)
                .Register(this);

            return associatedSecurityAreas;
        }

        private void SaveEntityNameToModel() {
            // Trimming through the setter re-runs the validation, so the check below sees the
            // errors for the trimmed name. For example, "  Door " becomes "Door", and nothing is
            // saved if the model already holds "Door".
            Name = Name.Trim();

            if (!ErrorsContainer.GetErrors(() => Name).Any()
             && Model.EntityName != Name) {
                using (IRepository repository = this.repositoryFactory.CreateRepository()) {
                    string oldName = Model.EntityName;
                    // The old name is captured before overwriting, so the change log entry records
                    // both the old and the new name.
                    Model.EntityName = Name;

                    repository?.Update(Model);
                    repository?.SaveChanges("ChangeLogChangedNameOfDevice", new LocalizationElement(oldName, false), new LocalizationElement(Model.EntityName, false));

                    // After saving, the new name is also sent to the device over the current
                    // connection.
                    DeviceConnection.SetDeviceEntityName(Model.EntityName);
                }
            }
        }

        private void SaveLogicalNameToModel() {
            // Trims before comparing, so a value that differs only by surrounding spaces is not
            // saved as a change.
            LogicalName = LogicalName.Trim();

            if (!ErrorsContainer.GetErrors(() => LogicalName).Any()
             && Model.LogicalName != LogicalName) {
                using (IRepository repository = this.repositoryFactory.CreateRepository()) {
                    string oldName = Model.LogicalName;
                    Model.LogicalName = LogicalName;

                    repository.Update(Model);
                    repository.SaveChanges("ChangeLogChangedNameOfDevice", new LocalizationElement(oldName, false), new LocalizationElement(Model.EntityName, false));

                    // After saving, the new logical name is also sent to the device over the
                    // current connection.
                    DeviceConnection.SetDeviceLogicalName(Model.LogicalName);
                }
            }
        }

        /// <summary>
        /// Copies the edited credentials into the model and saves them with a change log entry that
        /// names the device.
        /// </summary>
        private void SaveDeviceCredentials() {
            using (IRepository repository = this.repositoryFactory.CreateRepository()) {
                Model.DeviceCredentialsContent = DeviceCredentials;
                repository.Update(Model);
                repository.SaveChanges("ChangeLogChangedCredentialsOfDevice", new LocalizationElement(Model.EntityName, false));
            }
        }

        /// <summary>
        /// The cursor scope ends after both the save and the Saved notification have run.
        /// </summary>
        private void SaveTimeConfiguration() {
            using (MouseCursor.Create()) {
                this.saveTimeConfigurationOperation.SaveTimeConfiguration(Model);
                OnNotification(new NotifyActionPerformedEventArgs(NotifyActionPerformedEventArgs.ActionNameEnum.Saved));
            }
        }

        /// <summary>
        /// The cursor scope covers only the save call. An error dialog is shown after the scope
        /// ends, with the device's error code localized as its content and a single close command.
        /// </summary>
        private async Task SubmitIp() {
            IDeviceOperationResult result;
            using (MouseCursor.Create()) {
                Ipconfiguration.Dhcp = IsDhcpOn;
                result = await this.ipconfigurationOperation.SaveIpConfiguration(Model, Ipconfiguration).ConfigureAwait(false);
            }

            if (result.Error) {
                IDialogBase dialog = messageDialogCreator();
                dialog.Title = Selsatia.Sollemex.Resources.Resources.CannotSetIp;
                dialog.Content = deviceErrorCodeLocalizationService.Localize(result.GdsError);
                dialog.Commands.Add(new MessageDialogCommand(dialog.Close, Selsatia.Sollemex.Resources.Resources.Close, true));

                await dialog.ShowDialogAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// A new Lazy makes the next read of AssociatedZones load the zones for the changed
        /// location; the following call performs that read.
        /// </summary>
        private void UpdateDeviceLocation(NotifyCollectionChangedEventArgs obj) {
            associatedZones = new Lazy<IObservableCollection<IZoneModel>>(LoadAssociatedZonesProperty);
            UpdateSelectedSecurityArea(obj);
        }

        /// <summary>
        /// Reading AssociatedZones forces the lazy load. SelectedSecurityArea is raised only when
        /// one of the zones is a security area.
        /// </summary>
        private void UpdateSelectedSecurityArea(NotifyCollectionChangedEventArgs obj) {
            if (AssociatedZones != null) {
                if (AssociatedZones.Any(zone => zone.SubType == TypedElementSubTypeEnum.SecurityArea)) {
                    RaisePropertyChanged(() => SelectedSecurityArea);
                }
            }
        }

        /// <summary>
        ///     Übernimmt den Namen aus dem Model.
        /// </summary>
        private void UpdateEntityNameProperty() {
            // Clears the old errors first; the Name setter then validates the model's value again.
            ErrorsContainer.ClearErrors(() => Name);
            Name = Model.EntityName;
        }

        /// <summary>
        ///     Übernimmt den logischen Namen aus dem Model.
        /// </summary>
        private void UpdateLogicalNameProperty() {
            // Clears the LogicalName errors before copying the model's value, so errors from an
            // earlier edit are dropped.
            ErrorsContainer.ClearErrors(() => LogicalName);
            LogicalName = Model.LogicalName;
        }

        /// <summary>
        ///     Validiert den Namen des Gerätes.
        /// </summary>
        private void ValidateEntityName(string newName) {
            // Both errors can apply at once, for example to a blank name that the validator also
            // rejects. With no sidebar service, the validator receives null instead of the other
            // devices' names.
            IList<string> errors = new List<string>();

            ErrorsContainer.ClearErrors(() => Name);

            if (string.IsNullOrWhiteSpace(newName)) {
                errors.Add(Selsatia.Sollemex.Resources.Resources.NameEmpty);
            }

            if (!this.nameValidator.Validate(deviceSideBarService?.AllOtherDevices()?.Select(c => c.EntityName), newName)) {
                errors.Add(Selsatia.Sollemex.Resources.Resources.NotUnique);
            }

            ErrorsContainer.SetErrors(() => Name, errors);
        }

        private void InitializeVisualizationContext(IPropertyObserverFactory propertyObserverFactory) {
            // The initial flag needs the settings to be active and at least one visualization
            // sub-device. A later change of IsActive sets the flag from IsActive alone.
            IVisualizationApplicationSettingsModel applicationSettingsModel = this.visuSettingsRepository.Get();
            propertyObserverFactory
                .Create(
                    applicationSettingsModel,
                    () => applicationSettingsModel.IsActive,
                    model => {
                        ShowVisuMaster = model.IsActive;
                    })?.Register(this);

            ShowVisuMaster = applicationSettingsModel?.IsActive == true && this.deviceSideBarService?.GetVisuSubDevices(Model)?.Any() == true;
            InitializeVisuSubDevice(propertyObserverFactory);
        }

        private void InitializeVisuSubDevice(IPropertyObserverFactory propertyObserverFactory) {
            // Only the first visualization sub-device is used. Its IsVisuMaster is observed and
            // also copied once at once, so IsVisuMaster is right before any change occurs.
            ISubDeviceModel subDeviceModel = this.deviceSideBarService?.GetVisuSubDevices(Model)?.FirstOrDefault();
            if (subDeviceModel != null) {
                propertyObserverFactory.Create(subDeviceModel, () => subDeviceModel.IsVisuMaster, UpdateVisuSubDevice).Register(this);
                UpdateVisuSubDevice(subDeviceModel);
            }
        }

        private void UpdateVisuSubDevice(ISubDeviceModel subDeviceModel) {
            // Stores the flag in the backing field and raises IsVisuMaster, which has no setter of
            // its own.
            isVisuMaster = subDeviceModel.IsVisuMaster;
            RaisePropertyChanged(() => IsVisuMaster);
        }

        private void ObserveInstallerNotes() {
            // A change to the stored notes overwrites the edited text without validation and
            // raises both dependent properties, so unsaved edits are lost.
            PropertyObserverFactory.CreateStatic(
                    Model,
                    () => Model.InstallerNotes,
                    action => {
                        installerNotes = Model.InstallerNotes;
                        RaisePropertyChanged(nameof(InstallerNotes));
                        RaisePropertyChanged(nameof(ShowWatermark));
                    })
                .Register(this);
        }

        private void ValidateInstallerNotes(string value) {
            ErrorsContainer.ClearErrors(nameof(InstallerNotes));

            // ErrorsContainer is cleared first, so fixing an overlong text removes the error on
            // the next change.
            if (value?.Length > MaxNotesLength) {
                ErrorsContainer.SetErrors(nameof(InstallerNotes), new[] { Selsatia.Sollemex.Resources.Resources.InstallerNotesTooLong });
            }
        }

        private void ExecuteUpdateInstallerNotes() {
            // Saves only when no length error is recorded and the text differs from the model's.
            // UpdateAndSave is used here, so no change log key is passed.
            if (!ErrorsContainer.GetErrors(nameof(InstallerNotes)).Any() && Model.InstallerNotes != installerNotes) {
                using (IRepository repository = this.repositoryFactory.CreateRepository()) {
                    Model.InstallerNotes = installerNotes;
                    repository.UpdateAndSave(Model);
                }
            }
        }

        private async Task<string> GetProductOrderNumberAsync() {
            // The localization origin is initialized before the package lookup. The result is null
            // when no package device model is found for the type and package.
            await this.localizationService.InitializeOriginAsync().ConfigureAwait(false);
            return this.localizationService
                    .GetPackageDeviceModelWithDevicePackageDefaultsAndLatestTypedLocalizedPackage(Model.Type, Model.PackageId)
                ?.OrderNumber;
        }

        private async Task<string> GetProductNameAsync() {
            // Same lookup as the order number, but returns the package device model's Name; null
            // when the lookup finds nothing.
            await this.localizationService.InitializeOriginAsync().ConfigureAwait(false);
            return this.localizationService
                    .GetPackageDeviceModelWithDevicePackageDefaultsAndLatestTypedLocalizedPackage(Model.Type, Model.PackageId)
                ?.Name;
        }

        private void InitSlotHost() {
            // Takes the first sub-device of the KNX system type. Without one, a debug message is
            // logged and SlotTableHost stays null.
            ISubDeviceModel knxSubDevice =
                this.devicesCollectionProvider.GetSubDevicesBy<ISubDeviceModel>(Model, model => model.SystemType.Equals(SystemTypeEnum.Knx))
                    ?.FirstOrDefault();
            if (knxSubDevice == null) {
                Log.Debug("Error finding knx sub device underneath " + Model.DeviceId + " to get show slots");
                return;
            }

            if (knxSubDevice.SlotDefinitions?.HasSlots() == true) {
                SlotTableHost = this.slotTableHostViewModelCreator?.Invoke(knxSubDevice);
            }
        }

        private void OpenScanView() {
            // Shows the scan view only when the session service creates a request; a null request
            // is logged as an error instead.
            IScanRequest scanRequest = this.scanSessionService.CreateSessionRequest(Model);
            if (scanRequest != null) {
                this.viewController.ShowScanView(scanRequest, Model);
                return;
            }

            Log.Error("Failed to create scan request dialog for " + Model.EntityName + ".");
        }

        private string ValidateDeviceCredentials(string currentCredentials) {
            // Clears the old error and records the service's message when the credentials are
            // invalid. The message is returned whether or not the check passed.
            ErrorsContainer.ClearErrors(() => DeviceCredentials);

            if (!this.deviceCredentialsService.IsCredentialsValid(Model, currentCredentials, out string errorMessage)) {
                ErrorsContainer.SetErrors(() => DeviceCredentials, new[] { errorMessage });
            }

            return errorMessage;
        }
    }
}
