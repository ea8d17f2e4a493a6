/*
 * Presents one logic page as an editable diagram and keeps it in two-way sync with the repository
 * that stores the page's nodes, converters and connections. OnNavigatedTo calls OnLoad, which sets
 * the collection URIs, subscribes to the repository collections, builds a Diagram of node and
 * connection view models, and restores per-page and global view settings. After that, changes to
 * the diagram's collections are written to the repository, and changes to the repository's
 * collections are mirrored into the diagram. The IsRepositoryModified and IsDesignerModified flags
 * on each model record which side started a change, so the echo from the other side is not applied
 * a second time. While a simulation runs, the collection handlers and the message-keyed saves do
 * nothing, and stopping the simulation rebuilds the diagram from the repository. The first diagram
 * action since the last save is kept in lastPerformedAction and names the next repository save.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Autofac;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.Interactivity;
using Sollemex.LogicModule.Editor.Contracts.Public;
using Sollemex.LogicModule.Editor.Controller;
using Sollemex.LogicModule.Editor.Models;
using Sollemex.LogicModule.Editor.Properties;
using Sollemex.LogicModule.Editor.UiElements;
using Sollemex.LogicModule.Editor.UiElements.Builder;
using Sollemex.LogicModule.Editor.UiElements.Validation;
using Sollemex.LogicModule.Editor.Utility;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using log4net;
using LogicModule.Engine.Core;
using Mindscape.WpfDiagramming;
using Mindscape.WpfDiagramming.Foundation;
using Mindscape.WpfDiagramming.FlowDiagrams;
using Prism.Commands;
using Prism.Regions;

namespace Sollemex.LogicModule.Editor.ViewModels
{
    /// <summary>
    ///     View model for the logic diagram
    /// </summary>
    public sealed class LogicDiagramViewModel : ViewModelBase, ILogicDiagramViewModel, IDiagramDragSupport, INavigationAware
    {
        /// <summary>
        ///     The maximum delay factor to slow a running simulation
        /// </summary>
        public const double MaxRange = 200;

        /// <summary>
        ///     The minimum delay factor to slow a running simulation
        /// </summary>
        public const double MinRange = 0;

        /// <summary>
        ///     The help chapter name of the logic diagram 
        /// </summary>
        internal const string DiagramHelp = @"main/Logic/Logicpage.htm#LogicpageMain";

        /// <summary>
        ///     The help chapter name of the simulation
        /// </summary>
        internal const string SimulationHelp = @"main/Logic/LogicEditorSimulation.htm#LogicpageSimulation";

        /// <summary>
        ///     The maximum delay factor (0.1 - 2.1) to slow a running simulation
        /// </summary>
        internal const double MaxRangeDbl = 2.1;

        /// <summary>
        ///     The maximum delay factor (0 - 200) to slow a running simulation
        /// </summary>
        internal const int MaxRangeInt = 200;

        /// <summary>
        ///     The minimum delay factor (0.1 - 2.1) to slow a running simulation
        /// </summary>
        internal const double MinRangeDbl = 0.1;

        /// <summary>
        ///     The minimum delay factor (0 - 200) to slow a running simulation
        /// </summary>
        internal const int MinRangeInt = 0;

        private const int Offset = 10;
        private const string DiagramNodesKey = "Diagram.Nodes";
        private const string DiagramConnectionsKey = "Diagram.Connections";

        /// <summary>
        /// Turns library metadata into the view model that is assigned to a node's NodeMetadata.
        /// LoadDiagramNodeTypeNames uses it once the library controller has finished loading.
        /// </summary>
        private readonly Func<INodeMetadataModel, INodeMetadataViewModel> nodeMetadataViewModelFactory;
        private readonly Func<INodeMetadataModel, INodeModel, ILogicNodeLicenseStatusService> logicNodeStatusServiceFunc;
        /// <summary>
        /// Physical devices of the current project. Its collection change handler keeps
        /// AvailableDevices up to date for the whole lifetime of this view model.
        /// </summary>
        private readonly IObservableCollection<IPhysicalDeviceModel> allDevices;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IDialogService dialogService;
        private readonly INodeLibraryController library;
        private readonly ILogicPageLibraryBarViewModel libraryViewModel;
        private readonly ILogicApplicationEntryPoint logicApplicationEntryPoint;
        private readonly IDevicesCollectionProvider allDevicesCollectionProvider;
        private readonly LogicPageModel model;
        private readonly INavigationService navigationService;
        private readonly ILogicPageManagementController pageManagementController;
        private readonly ILogicEditorValidator validator;
        private readonly IAsyncResultNotifier asyncResultNotifier;
        private readonly IDeviceConstraintsController deviceConstraintsController;
        private readonly IShellService shellService;
        private readonly INavigationRequestCreator navigationRequestCreator;
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        /// <summary>
        /// Created once from the repository factory. Every create, update, delete and save for this
        /// page goes through this instance, and its node and connection collections are the ones
        /// the repository handlers watch.
        /// </summary>
        private readonly IRepository repository;
        private readonly IApplicationSettingsModel settingsModel;
        /// <summary>
        /// Exposed to the view through SnapSpecifier. The IsGridLinesEnabled and IsSnappingEnabled
        /// setters push their values into it, so the view never reads those flags from anywhere
        /// else.
        /// </summary>
        private readonly CustomSnap snapSpecifier;
        private readonly IViewSettingsRepository viewSettingsRepository;
        private readonly INavigationHistory navigationHistory;
        private readonly IProjectCheckStatus validationService;
        private readonly ILicenseManagementNavigator licenseViewNavigator;
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(LogicDiagramViewModel));
        private string associatedDeviceId;
        private Diagram diagram;
        private bool isActive;
        private bool? isGridLinesEnabled;
        private bool isNameFocused;
        private bool isSelected;
        private bool isSimulationRunning;
        private bool? isSnappingEnabled;
        private bool isZoomEnabled;
        /// <summary>
        /// Names the next repository save. SetLastAction keeps only the first action recorded since
        /// the last save, direct assignments overwrite it, and SaveChanges(string) resets it to
        /// None after saving.
        /// </summary>
        private DiagramAction lastPerformedAction;
        /// <summary>
        /// Repository collections for this page's connections and nodes. LoadRepository fetches
        /// them from the URIs set in OnLoad, and Dispose unsubscribes from them and drops them.
        /// </summary>
        private IObservableCollection<ConnectionModel> repositoryConnectionCollection;
        private IObservableCollection<INodeModel> repositoryNodeCollection;
        private object selectedItem;
        private bool showNodeUpdates;
        private ILogicSimulationViewModel simulationViewModel;
        /// <summary>
        /// Name typed by the user but not yet applied. While it is null, Name falls back to the
        /// model's name.
        /// </summary>
        private string tempName;
        private int zoomFactorValue;
        /// <summary>
        /// Background traversals over all nodes, one for starting a connection drag and one for
        /// cancelling it. Both run under syncRoot, so a clearing pass never overlaps a start pass
        /// that is still walking the nodes.
        /// </summary>
        private Task startDragConnectionTask;
        private Task cancelDragConnectionTask;
        /// <summary>
        /// Replaced on every StartDragConnection. CancelDragConnection cancels the current one, so
        /// a start traversal that is still running stops between two nodes.
        /// </summary>
        private CancellationTokenSource cancelTokenSource;
        private string helpChapter;
        private bool isMultiSelection;
        /// <summary>
        /// Ids taken from the "node" and "connection" navigation parameters. Each one is used by
        /// the next load of the nodes or connections and then set back to null, so later reloads
        /// fall back to the persisted selection.
        /// </summary>
        private string navigationNodeId;
        private string navigationConnectionId;
        /// <summary>
        /// -1 means the zoom has not been read from the view settings yet. The Zoom getter replaces
        /// it on first access with the stored value, clamped.
        /// </summary>
        private double zoomFactor = -1;
        private ZoomMode zoomMode = ZoomMode.Enabled;

        /// <summary>
        /// Lock object shared by the start and cancel drag tasks, which both iterate the diagram's
        /// nodes on worker threads.
        /// </summary>
        private volatile object syncRoot = new object();

        private SelectionMode selectionMode = SelectionMode.Extended;

        /// <summary>
        ///     Creates a new instance of the diagram view model
        /// </summary>
        /// <param name="model">The page model</param>
        /// <param name="logicPageLibraryBarViewModel">The logic library view model</param>
        /// <param name="currentProjectProvider">Access the ids of a project and the project itself</param>
        /// <param name="libraryController">The logic library controller</param>
        /// <param name="viewSettingsRepository">The view settings repository</param>
        /// <param name="logicApplicationEntryPoint">The main entry point for a logic application</param>
        /// <param name="allDevicesCollectionProvider">Access all devices of a project</param>
        /// <param name="repositoryFactory">The repository factory</param>
        /// <param name="settingsModelProvider">The current application settings</param>
        /// <param name="navigationService">Navigates the control within the region that is given back to the previous view</param>
        /// <param name="dialogService">
        ///     To be able to display a dialog that is kept the center of the applications main window
        /// </param>
        /// <param name="pageManagementController">To be able to rename a page</param>
        /// <param name="logicSimulationViewModel">Viewmodel for the simulation controls</param>
        /// <param name="validator">The logic diagram validator</param>
        /// <param name="asyncResultNotifier">A service that notifies the user about asynchronous operation results</param>
        /// <param name="scope">
        ///     Some elements are resolved contextual. Since the work package supports only one logic page to be
        ///     editable at a time we could inject the resource directly
        /// </param>
        /// <param name="deviceConstraintsController">
        ///     The <see cref="deviceConstraintsController" /> to be able to calculate the memory footprint
        ///     of the device on leaving the logic editor
        /// </param>
        /// <param name="shellService">The shell service for managing undo/redo functionality</param>
        /// <param name="navigationRequestCreator">
        ///     Provides an interface to create
        ///     <see cref="INavigationRequest" /> s' specialized for a <see cref="IModule" />
        /// </param>
        /// <param name="navigationRequestPerformer">Provides an interface to manage queues of <see cref="INavigationRequest" />s</param>
        /// <param name="navigationHistory">Bread crum history</param>
        /// <param name="nodeMetadataViewModelFactory">Factory delegate to create a view model from a node meta data object</param>
        /// <param name="dataPointFactory">The data point factory</param>
        /// <param name="process">The manageable process that starts 3rd party apps</param>
        /// <param name="validationService">The validation service</param>
        /// <param name="licenseViewNavigator">Provides navigation to the license managament page</param>
        /// <exception cref="System.ArgumentNullException">
        ///     <paramref name="allDevicesCollectionProvider" />
        ///     ,
        ///     <paramref name="repositoryFactory" />
        ///     ,<paramref name="settingsModelProvider" /> or
        ///     <paramref name="deviceConstraintsController" /> are <see langword="null" />
        ///     .
        /// </exception>
        public LogicDiagramViewModel(
            LogicPageModel model,
            ILogicPageLibraryBarViewModel logicPageLibraryBarViewModel,
            ICurrentProjectProvider currentProjectProvider,
            INodeLibraryController libraryController,
            IViewSettingsRepository viewSettingsRepository,
            ILogicApplicationEntryPoint logicApplicationEntryPoint,
            IDevicesCollectionProvider allDevicesCollectionProvider,
            IRepositoryFactory repositoryFactory,
            IApplicationSettingsRepository<IApplicationSettingsModel> settingsModelProvider,
            INavigationService navigationService,
            IDialogService dialogService,
            ILogicPageManagementController pageManagementController,
            ILogicSimulationViewModel logicSimulationViewModel,
            ILogicEditorValidator validator,
            IAsyncResultNotifier asyncResultNotifier,
            ILifetimeScope scope,
            IDeviceConstraintsController deviceConstraintsController,
            IShellService shellService,
            INavigationRequestCreator navigationRequestCreator,
            INavigationRequestPerformer navigationRequestPerformer,
            INavigationHistory navigationHistory,
            Func<INodeMetadataModel, INodeMetadataViewModel> nodeMetadataViewModelFactory,
            IDataPointFactory dataPointFactory,
            IProcess process,
            IProjectCheckStatus validationService,
            ILicenseManagementNavigator licenseViewNavigator)
        {
            // Only these four dependencies are checked for null here. The others are stored as
            // given and only used when the matching feature runs.
            if (allDevicesCollectionProvider == null)
            {
                throw new ArgumentNullException(nameof(allDevicesCollectionProvider));
            }

            if (repositoryFactory == null)
            {
                throw new ArgumentNullException(nameof(repositoryFactory));
            }

            if (settingsModelProvider == null)
            {
                throw new ArgumentNullException(nameof(settingsModelProvider));
            }

            if (deviceConstraintsController == null)
            {
                throw new ArgumentNullException(nameof(deviceConstraintsController));
            }

            // The application settings are read once. Only their IsActive change is watched
            // further down.
            this.settingsModel = settingsModelProvider.Get();
            this.model = model;

            this.snapSpecifier = new CustomSnap(10 + 2);
            this.IsZoomEnabled = true;
            this.IsSnappingEnabled = true;

            this.libraryViewModel = logicPageLibraryBarViewModel;
            this.currentProjectProvider = currentProjectProvider;

            // SaveCommand and SaveChangesCommand run the same method, which turns
            // lastPerformedAction into the message key of the save.
            this.SaveCommand = new DelegateCommand(this.SaveChanges);
            this.ViewportChangedCommand = new DelegateCommand<Rect?>(this.ViewportChanged);
            this.UnloadCommand = new DelegateCommand(this.Unload);
            this.SaveChangesCommand = new DelegateCommand(this.SaveChanges);
            this.DeleteDiagramItemCommand = new DelegateCommand(this.DeleteDiagrammItem);
            // Can-execute is evaluated by CanSaveRunsOn with the selected device id as parameter.
            // The command is refused for an empty id or for the device the page already runs on.
            this.SaveRunsOnCommand = new RelayCommand(this.SaveRunsOn, this.CanSaveRunsOn);
            this.RenameLogicPagesCommand = new DelegateCommand(this.ExecuteRenameLogicPages);
            this.ShowGridLinesCommand = new DelegateCommand<bool?>(this.ExecuteShowGridLines);
            // The standard-zoom command can only run while zoom is enabled, and zoom is disabled
            // whenever a popup is open.
            this.StandardZoomCommand = new DelegateCommand<string>(this.ExecuteStandardZoom, _ => this.IsZoomEnabled);

            this.StartSimulationCommand = new DelegateCommand(this.StartSimulation);
            this.StopSimulationCommand = new DelegateCommand(this.StopSimulation);

            // Starts an external process with the app shop URL. The command parameter is ignored.
            this.NavigateToSelsatiaAppShop = new RelayCommand(param => process.Start(AppShopUrlProvider.GetUrl()));
            this.GoToLicenseManagementCommand = new RelayCommand(_ => this.licenseViewNavigator.Execute());

            // The backing field already starts as false, so this assignment changes nothing and
            // does not reach the node loop in the setter while there is no diagram yet.
            this.IsSimulationRunning = false;

            this.library = libraryController;
            this.viewSettingsRepository = viewSettingsRepository;
            this.logicApplicationEntryPoint = logicApplicationEntryPoint;
            this.allDevicesCollectionProvider = allDevicesCollectionProvider;
            this.navigationService = navigationService;
            this.dialogService = dialogService;
            this.pageManagementController = pageManagementController;
            this.validator = validator;
            this.asyncResultNotifier = asyncResultNotifier;
            this.LifetimeScope = scope;
            this.deviceConstraintsController = deviceConstraintsController;
            this.shellService = shellService;
            this.navigationRequestCreator = navigationRequestCreator;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.navigationHistory = navigationHistory;
            this.nodeMetadataViewModelFactory = nodeMetadataViewModelFactory;
            // The device list is fetched here because InitializeAvailableDevices, called a few
            // lines below, enumerates it and subscribes to its changes.
            this.allDevices = allDevicesCollectionProvider.GetAllPhysicalDevices();
            this.SimulationViewModel = logicSimulationViewModel;
            this.DataPointFactory = dataPointFactory;
            this.validationService = validationService;
            this.licenseViewNavigator = licenseViewNavigator;

            // Rename can-execute depends on the selection, so the SelectedItem setter raises its
            // CanExecuteChanged on every change.
            this.RenameSelectedItemCommand = new DelegateCommand(this.ExecuteRenameSelectedItem, this.CanExecuteRenameSelectedItem);
            this.RefocusSelectedNodeCommand = new DelegateCommand(RefocusSelectedNode);
            this.AutoRouteCommand = new DelegateCommand(this.ExecuteAutoRoute);

            this.repository = repositoryFactory.CreateRepository();

            // The handler is registered only for the settings model's IsActive. When that becomes
            // false, the editor navigates to the project start page. The subscription is kept as a
            // disposable, so its lifetime is tied to this view model.
            this.AddDisposable(this.settingsModel.AddPropertyChangeHandler(this.HandleSettingsModelDeactivation, () => this.settingsModel.IsActive));
            this.InitializeAvailableDevices();

            this.helpChapter = DiagramHelp;

            // The popup reference count is reset to zero before the handler is attached, so a new
            // page starts with zoom enabled until a popup opens.
            SelsatiaPopup.RefCount = 0;
            SelsatiaPopup.RefCountChanged += this.SelsatiaPopupOnRefCountChanged;

            // Application.Current is null outside a running WPF application. The weak event
            // handler does not keep this view model alive through the application object.
            if (Application.Current != null)
            {
                WeakEventManager<Application, ExitEventArgs>.AddHandler(Application.Current, nameof(Application.Exit), this.HandleApplicationExit);
            }
        }

        /// <summary>
        ///     Event that is raised on request of refreshing the selection of items in the diagram.
        /// </summary>
        public event EventHandler RefreshSelection;

        /// <summary>
        ///     Checks if new connections can originate from the given diagram.
        /// </summary>
        /// <returns>Always <c>false</c>since connections can never originate from the diagram.</returns>
        public static bool CanOriginateNewConnections => false;

        /// <summary>
        ///     Checks if new connections can be connected to the given diagram.
        /// </summary>
        /// <returns>Always <c>false</c>since connections can never target the diagram.</returns>
        public static bool CanReceiveNewConnections => false;

        /// <summary>
        ///     Gets the default flow direction for the given diagram.
        /// </summary>
        public static ConnectionPointDirection FlowDirection => ConnectionPointDirection.Right;

        /// <summary>
        ///     Gets a value indicating, whether the sidebar is expanded or collapsed
        /// </summary>
        public bool IsSidebarExpanded
        {
            // Stored in the application's user settings and shared by every logic page. Each set
            // saves the settings immediately and then notifies the view.
            get => Selsatia.Sollemex.Universal.Properties.Settings.Default.LogicSidebarRightExpanded;

            set
            {
                Selsatia.Sollemex.Universal.Properties.Settings.Default.LogicSidebarRightExpanded = value;
                Selsatia.Sollemex.Universal.Properties.Settings.Default.Save();
                this.RaisePropertyChanged(nameof(this.IsSidebarExpanded));
            }
        }

        /// <summary>
        ///     A chapter in the Online help, currently assigned to the element that has the current focus in the logic editor
        /// </summary>
        public string HelpChapter
        {
            get => this.helpChapter;
            private set => this.SetProperty(ref this.helpChapter, value);
        }

        /// <summary>
        ///     Gets or sets the id of the device to which this view model is attached
        /// </summary>
        /// <value>
        ///     The id of the device to which this view model is attached.
        /// </value>
        public string AssociatedDeviceId
        {
            get => this.associatedDeviceId;

            set
            {
                if (value == this.associatedDeviceId)
                {
                    return;
                }
            }
        }

        /// <summary>
        ///     Gets a value indicating, whether the left pane is expanded or collapsed
        /// </summary>
        public bool IsLeftPaneExpanded
        {
            // Same pattern as IsSidebarExpanded: a global user setting that is saved on every
            // change.
            get => Selsatia.Sollemex.Universal.Properties.Settings.Default.LogicSidebarLeftExpanded;

            set
            {
                Selsatia.Sollemex.Universal.Properties.Settings.Default.LogicSidebarLeftExpanded = value;
                Selsatia.Sollemex.Universal.Properties.Settings.Default.Save();
                this.RaisePropertyChanged(nameof(this.IsLeftPaneExpanded));
            }
        }

        /// <summary>
        ///     Gets a collection of available devices
        /// </summary>
        public ObservableCollection<DeviceListEntry> AvailableDevices { get; private set; }

        /// <summary>
        ///     Gets the command to delete an element or a designer connection that was selected by right click
        /// </summary>
        public ICommand DeleteDiagramItemCommand { get; private set; }

        /// <summary>
        ///     Gets the command to update the devices' id associated to this logic page
        /// </summary>
        public ICommand SaveRunsOnCommand { get; private set; }

        /// <summary>
        ///     Gets the description field label
        /// </summary>
        public string DescriptionLocalizedText => Resources.DescriptionDesc;

        /// <summary>
        ///     Gets a diagram.
        /// </summary>
        public Diagram Diagram
        {
            get => this.diagram;

            private set
            {
                // Assigning the same diagram again does nothing, so listeners are never attached
                // twice to one diagram.
                if (Equals(value, this.diagram))
                {
                    return;
                }

                // Node listeners of the old diagram are released before the field changes. The new
                // diagram gets its connection builder, relocator and collection handlers
                // afterwards.
                this.RemoveDiagramListener();
                this.diagram = value;
                this.AddDiagramListener();

                // The simulation view model always works on the same diagram as the editor. This
                // includes null while UnloadDiagram tears the old diagram down.
                this.simulationViewModel.Diagram = value;

                this.RaisePropertyChanged(nameof(this.Diagram));
            }
        }

        /// <summary>
        ///     Gets the validation error
        /// </summary>
        public string Error { get; private set; }

        /// <summary>
        ///     Gets the id of the model behind this view model
        /// </summary>
        public IIdObject Id => this.model.Id;

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is active.
        /// </summary>
        public bool IsActive
        {
            get => this.isActive;

            set
            {
                // Only a real change counts. It copies the running state into the page model and
                // marks the model dirty. The next SaveChanges writes it under the
                // RunningStateChanged message.
                if (this.SetProperty(ref this.isActive, value))
                {
                    this.Model.IsActive = value;
                    this.IsDirty = true;
                    this.lastPerformedAction = DiagramAction.RunningStateChanged;
                }
            }
        }

        /// <summary>
        ///     Gets a value indicating whether a grid is visible.
        /// </summary>
        public bool IsGridLinesEnabled
        {
            // A nullable backing field: an unset value reads as false, and the first assignment
            // from LoadUserSettings differs from null. That assignment therefore pushes the value
            // into the snap specifier and into the global view settings.
            get => this.isGridLinesEnabled == true;

            set
            {
                if (this.SetProperty(ref this.isGridLinesEnabled, value))
                {
                    this.snapSpecifier.IsGridLinesEnabled = value;
                    this.viewSettingsRepository.Set("LogicPage", "global", "GridLinesEnabled", value);
                }
            }
        }

        /// <summary>
        ///     Gets a value indicating whether name is focused to enable renaming.
        /// </summary>
        public bool IsNameFocused
        {
            get => this.isNameFocused;
            set => this.SetProperty(ref this.isNameFocused, value);
        }

        /// <summary>
        ///     Gets a value indicating whether this instance is selected.
        /// </summary>
        public bool IsSelected
        {
            get => this.isSelected;

            set
            {
                if (this.SetProperty(ref this.isSelected, value))
                {
                    // Selecting or deselecting the page ends any rename that was in progress on
                    // its name field.
                    this.IsNameFocused = false;
                }
            }
        }

        /// <summary>
        ///     Gets a value indicating if a simulation is currently running
        /// </summary>
        public bool IsSimulationRunning
        {
            get => this.isSimulationRunning;

            private set
            {
                if (this.SetProperty(ref this.isSimulationRunning, value))
                {
                    // A running simulation allows only one selected item. Each node ignores
                    // updates while the simulation runs and accepts them again once the flag is
                    // cleared.
                    this.SelectionMode = value ? SelectionMode.Single : SelectionMode.Extended;

                    this.diagram.Nodes.Cast<ILogicNodeViewModel>().ToList().ForEach(node => { node.IgnoreUpdates = this.isSimulationRunning; });
                }
            }
        }

        /// <summary>
        ///     Gets a value indicating whether nodes can be snapped to the grid lines.
        /// </summary>
        public bool IsSnappingEnabled
        {
            get => this.isSnappingEnabled == true;

            set
            {
                // Like the grid flag, the first assignment also counts as a change. The value
                // reaches both the snap specifier and the global view settings.
                if (this.SetProperty(ref this.isSnappingEnabled, value))
                {
                    this.snapSpecifier.IsSnapEnabled = value;
                    this.viewSettingsRepository.Set("LogicPage", "global", "SnappingEnabled", value);
                }
            }
        }

        /// <summary>
        ///     Gets a value indicating whether zoom is enabled.
        /// </summary>
        public bool IsZoomEnabled
        {
            get => this.isZoomEnabled;

            set
            {
                if (this.SetProperty(ref this.isZoomEnabled, value))
                {
                    // ZoomMode follows this flag so the diagram stops zooming and scrolling. The
                    // standard-zoom command then re-evaluates whether it can run.
                    this.ZoomMode = this.isZoomEnabled ? ZoomMode.Enabled : ZoomMode.Disabled;
                    this.StandardZoomCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        ///     Gets the logic library view model
        /// </summary>
        public ILogicPageLibraryBarViewModel LibraryViewModel => this.libraryViewModel;

        /// <summary>
        ///     Gets the name of this logic page
        /// </summary>
        public string Name
        {
            // Pending rename text takes precedence over the model name, so the text box keeps what
            // the user typed until the rename is applied or dropped.
            get => this.tempName ?? this.Model.Name;
            set => this.SetProperty(ref this.tempName, value);
        }

        /// <summary>
        ///     Gets the command to rename the action configured in the sidebar
        /// </summary>
        public ICommand RenameLogicPagesCommand { get; }

        /// <summary>
        ///     Gets the command to rename the selected item (page, converter or node)
        /// </summary>
        public DelegateCommand RenameSelectedItemCommand { get; }

        /// <summary>
        ///     Gets a value indicating whether the rename button should be shown
        /// </summary>
        public bool IsRenameEnabled => !this.IsMultipleSelection;

        /// <summary>
        ///     Gets the command for saving all changes
        /// </summary>
        public ICommand SaveChangesCommand { get; private set; }

        /// <summary>
        ///     Gets the command for saving changes
        /// </summary>
        public ICommand SaveCommand { get; private set; }

        /// <summary>
        ///     Gets the lifetime scope of this view model
        /// </summary>
        public ILifetimeScope LifetimeScope { get; }

        /// <summary>
        ///     Gets or sets a node of the logic diagram that is currently selected.
        /// </summary>
        public object SelectedItem
        {
            // When nothing is selected, the page itself counts as the selection, so rename and
            // help fall back to page-level behaviour. This default is stored in the field the
            // first time it is read.
            get => this.selectedItem ?? (this.selectedItem = this);

            set
            {
                if (value == this.selectedItem)
                {
                    return;
                }

                // The help chapter and the rename command's can-execute both depend on the new
                // selection, so both are refreshed before bindings hear of the change.
                this.selectedItem = value;

                this.SettHelpChapter();

                this.RenameSelectedItemCommand.RaiseCanExecuteChanged();

                this.RaisePropertyChanged(nameof(this.SelectedItem));
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether more than a dingle logic node is selected in the diagramm
        /// </summary>
        public bool IsMultipleSelection
        {
            get => this.isMultiSelection;

            set
            {
                if (this.SetProperty(ref this.isMultiSelection, value))
                {
                    // Rename is offered only for a single selection. The help chapter is
                    // recomputed because several selected nodes always show the diagram chapter.
                    this.RaisePropertyChanged(() => this.IsRenameEnabled, this.RaisePropertyChanged);
                    this.SettHelpChapter();
                }
            }
        }

        /// <summary>
        ///     Gets or sets the selection mode.
        /// </summary>
        public SelectionMode SelectionMode
        {
            get => this.selectionMode;
            set => this.SetProperty(ref this.selectionMode, value);
        }

        /// <summary>
        ///     Gets a command to show grid lines in the diagram
        /// </summary>
        public ICommand ShowGridLinesCommand { get; private set; }

        /// <summary>
        ///     Gets a value indicating whether modified node values are visually displayed.
        /// </summary>
        public bool ShowNodeUpdates
        {
            get => this.showNodeUpdates;

            set
            {
                if (this.SetProperty(ref this.showNodeUpdates, value))
                {
                    // Stored in the global view settings, so it applies to every logic page.
                    this.viewSettingsRepository.Set("LogicPage", "global", "ShowNodeUpdates", value);
                }
            }
        }

        /// <summary>
        ///     Gets the logic simulation view model
        /// </summary>
        public ILogicSimulationViewModel SimulationViewModel
        {
            get => this.simulationViewModel;
            private set => this.SetProperty(ref this.simulationViewModel, value);
        }

        /// <summary>
        ///     The data point factory used in this view model.
        /// </summary>
        public IDataPointFactory DataPointFactory { get; }

        /// <summary>
        ///     Gets a value indicating whether nodes that are moved by mouse are snapped if they are closed to a grid line.
        /// </summary>
        public ISnapSpecifier SnapSpecifier => this.snapSpecifier;

        /// <summary>
        ///     Gets a command to switch the zoom factor of the diagram to a standard value
        /// </summary>
        public ICommand StandardZoomCommand { get; }

        /// <summary>
        ///     Gets a command to simulate the logic page
        /// </summary>
        public ICommand StartSimulationCommand { get; private set; }

        /// <summary>
        ///     Gets a command to stop the simulation and reset effected datapoint entries
        /// </summary>
        public ICommand StopSimulationCommand { get; private set; }

        /// <summary>
        ///     Gets a command to unload the diagram.
        /// </summary>
        public ICommand UnloadCommand { get; private set; }

        /// <summary>
        ///     Gets the viewport for the associated diagram.
        /// </summary>
        public Rect? Viewport => this.viewSettingsRepository.Get<Rect?>("LogicPage", this.model.Id.Id, "Viewport");

        /// <summary>
        ///     Gets a command to handle changes of the visible area of the diagram canvas
        /// </summary>
        public ICommand ViewportChangedCommand { get; private set; }

        /// <summary>
        ///     Gets a command to navigate to Selsatia App Shop website
        /// </summary>
        public ICommand NavigateToSelsatiaAppShop { get; }

        /// <summary>
        ///     Gets a command to go to license management view
        /// </summary>
        public ICommand GoToLicenseManagementCommand { get; }

        /// <summary>
        ///     Gets the view settings reposity instance for the users' settings
        /// </summary>
        public IViewSettingsRepository ViewSettingsRepository => this.viewSettingsRepository;

        /// <summary>
        ///     Gets or sets a zoom factor for the diagram.
        /// </summary>
        public double Zoom
        {
            get
            {
                if (this.zoomFactor == -1)
                {
                    // Reads the per-page zoom with 1.0 as default and clamps it to 0.1..2.1. For
                    // example, a stored 0.05 becomes 0.1.
                    var zoom = this.viewSettingsRepository.Get("LogicPage", this.model.Id.Id, "Zoom", 1.0);

                    if (zoom < MinRangeDbl)
                    {
                        zoom = MinRangeDbl;
                    }

                    if (zoom > MaxRangeDbl)
                    {
                        zoom = MaxRangeDbl;
                    }

                    this.zoomFactor = zoom;
                    // The slider value is set to the zoom times 100, truncated, so a zoom of 1.0
                    // shows as 100. Bindings on the slider are notified because only the field was
                    // written.
                    this.zoomFactorValue = (int)(zoom * 100);
                    this.RaisePropertyChanged(nameof(this.ZoomFactorValue));
                }

                return this.zoomFactor;
            }

            set
            {
                // Setting the current value raises nothing and writes nothing to the view
                // settings.
                if (this.zoomFactor.Equals(value))
                {
                    return;
                }

                // Values outside 0.1..2.1 are clamped before they are stored.
                if (value < MinRangeDbl)
                {
                    value = MinRangeDbl;
                }

                if (value > MaxRangeDbl)
                {
                    value = MaxRangeDbl;
                }

                this.zoomFactor = value;
                this.RaisePropertyChanged(nameof(this.Zoom));

                this.zoomFactorValue = (int)(value * 100) - (int)((100 - this.zoomFactorValue) / 1000.0);
                this.RaisePropertyChanged(nameof(this.ZoomFactorValue));

                // Every accepted change is persisted under this page's id, so each page keeps its
                // own zoom.
                this.viewSettingsRepository.Set("LogicPage", this.model.Id.Id, "Zoom", this.Zoom);
            }
        }

        /// <summary>
        ///     Gets the command to refocus the selected node
        /// </summary>
        public DelegateCommand RefocusSelectedNodeCommand { get; }

        /// <summary>
        ///     Gets the command to execute auto routing
        /// </summary>
        public ICommand AutoRouteCommand { get; private set; }

        /// <summary>
        ///     Gets or sets the value of the zoom slider
        /// </summary>
        public int ZoomFactorValue
        {
            get => this.zoomFactorValue;

            set
            {
                if (value == this.zoomFactorValue)
                {
                    return;
                }

                // The slider range is clamped to 0..200 before anything else uses the value.
                if (value < 0)
                {
                    value = 0;
                }

                if (value > MaxRangeInt)
                {
                    value = MaxRangeInt;
                }

                this.zoomFactorValue = value;
                this.RaisePropertyChanged(nameof(this.ZoomFactorValue));

                // Maps the slider linearly to the zoom so that slider 100 means zoom 1.0. A value
                // v gives v/100 + (100 − v)/1000: slider 0 gives 0.1, slider 50 gives 0.55, and
                // slider 200 gives 1.9.
                this.zoomFactor = (this.zoomFactorValue / 100.0) + ((100 - this.zoomFactorValue) / 1000.0);
                this.RaisePropertyChanged(nameof(this.Zoom));

                // Persisted per page, like a change made through the Zoom setter.
                this.viewSettingsRepository.Set("LogicPage", this.model.Id.Id, "Zoom", this.Zoom);
            }
        }

        /// <summary>
        ///     Gets a value indicating whether zoom and scrolling are enabled or disabled for the associated diagram.
        /// </summary>
        public ZoomMode ZoomMode
        {
            get => this.zoomMode;

            set
            {
                // Assigning the current mode raises nothing.
                if (value == this.zoomMode)
                {
                    return;
                }

                this.zoomMode = value;
                this.RaisePropertyChanged(nameof(this.ZoomMode));
            }
        }

        /// <summary>
        /// Dirty flag for the page model itself. When it is set, the next save updates the page
        /// model in the repository and clears the flag.
        /// </summary>
        private bool IsDirty { get; set; }

        /// <summary>
        ///     Gets the model shown in this view
        /// </summary>
        internal LogicPageModel Model => this.model;

        /// <summary>
        ///     Gets the error message for the property with the given name.
        /// </summary>
        /// <param name="columnName">Name of the property whose error message to get.</param>
        /// <returns>Error message.</returns>
        public string this[string columnName]
        {
            get
            {
                // Only Name is validated, by asking the page management controller. For any other
                // column the last computed Error is returned unchanged, so a Name error stays
                // visible until Name is validated again.
                if (columnName == nameof(this.Name))
                {
                    this.Error = this.pageManagementController.ValidateName(this.Name);
                }

                return this.Error;
            }
        }

        /// <summary>
        ///     Called when [navigated to].
        /// </summary>
        /// <param name="navigationContext">
        ///     The navigation context hosting a <see cref="INavigationParameters" /> and the hosting
        ///     <see cref="IRegionNavigationService" />.
        /// </param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            try
            {
                if (navigationContext != null)
                {
                    // Navigation parameters are matched case-insensitively. A missing key yields a
                    // default pair whose Value is null, so the id stays null and the persisted
                    // selection is used instead.
                    this.navigationNodeId = (string)navigationContext.Parameters.FirstOrDefault(p => p.Key.Equals("node", StringComparison.OrdinalIgnoreCase)).Value;
                    this.navigationConnectionId = (string)navigationContext.Parameters.FirstOrDefault(p => p.Key.Equals("connection", StringComparison.OrdinalIgnoreCase)).Value;

                    this.OnLoad();
                }
                else
                {
                    this.OnLoad();
                }
            }
            catch
            {
                // If loading fails, the user is sent back to the previous view and the exception
                // still propagates to the caller.
                this.navigationService.NavigateBack();
                throw;
            }
        }

        /// <summary>
        ///     Called to determine if this instance can handle the navigation request.
        /// </summary>
        /// <param name="navigationContext">The navigation request context</param>
        /// <returns>True</returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Every navigation request to this view reuses this instance.
            return true;
        }

        /// <summary>
        ///     Called when the implementer is being navigated away from.
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // The selection is saved so that the next visit to this page can restore it through
            // LoadDiagramNodes and LoadDiagramConnections.
            this.PersistSelection();

            // Re-enable undo/redo functionality
            this.shellService.IsUndoRedoEnabled = true;

            // The memory footprint of the device the page runs on is recalculated every time the
            // editor is left.
            this.deviceConstraintsController.CalculateAndSaveMemoryFootprintForDevice(this.model.DeviceId);
        }

        /// <summary>
        ///     Cancels the drag of a connection on the diagram.
        /// </summary>
        public void CancelDragConnection()
        {
            // Without a diagram there are no ports to reset.
            if (this.diagram == null)
            {
                return;
            }

            // Cancels a start traversal that may still be running, so it stops at its next
            // cancellation check instead of finishing all nodes.
            this.cancelTokenSource?.Cancel();

            // The reset runs on a worker thread. The lock makes it wait until a start traversal
            // that already holds the lock has finished or has been cancelled.
            this.cancelDragConnectionTask = Task.Factory.StartNew(
                _ =>
                {
                    // lock so that no traversal is running during clearing
                    lock (this.syncRoot)
                    {
                        foreach (var node in this.diagram.Nodes.OfType<ILogicNodeViewModel>())
                        {
                            node.CancelDragConnection();
                        }
                    }
                },
                null);
        }

        /// <summary>
        ///     Saves to the underlying repository without check out interaction.
        /// </summary>
        public void SaveChangesWithoutUndo()
        {
            // Pending view model state is written into the models first, so the page model update
            // and the save below include it.
            this.WriteDirtyNodes();
            this.WriteDirtyConnections();

            if (this.IsDirty)
            {
                this.repository.Update(this.model);
                this.IsDirty = false;
            }

            // Uses the save overload that takes false instead of a message key. OnLoad ends with
            // this call.
            this.repository.SaveChanges(false);
        }

        /// <summary>
        ///     Indicates that you start dragging a connection.
        /// </summary>
        /// <param name="startConnection">Reference to the connection to start dragging.</param>
        public void StartDragConnection(IConnectionDragSupport startConnection)
        {
            if (this.diagram == null)
            {
                return;
            }

            // Only a connection point that belongs to a port can start a drag. Anything else is
            // ignored.
            if ((startConnection as LogicConnectionPointViewModel)?.PortViewModel is not { } sourcePort)
            {
                return;
            }

            // A new token source is created for each drag, so a later CancelDragConnection cancels
            // only this drag.
            this.cancelTokenSource = new CancellationTokenSource();
            var ct = this.cancelTokenSource.Token;

            // The token is passed to StartNew, so the task never starts if the drag was cancelled
            // before it was scheduled. Inside the task, the checks before the lock and before each
            // node end the traversal early.
            this.startDragConnectionTask = Task.Factory.StartNew(
                x =>
                {
                    ct.ThrowIfCancellationRequested();

                    // lock so that no traversal is running during clear
                    lock (this.syncRoot)
                    {
                        foreach (var node in this.diagram.Nodes.OfType<ILogicNodeViewModel>())
                        {
                            ct.ThrowIfCancellationRequested();

                            // Each node receives the source port and the token, so it can prepare
                            // its own ports for the dragged connection and stop early as well.
                            node.StartDragConnection(sourcePort, ct);
                        }
                    }
                },
                ct,
                ct);
        }

        /// <summary>
        ///     Determines whether supported types of items can be dropped on this instance.<br />
        ///     Additionally a value determining whether the drag has been.<br />
        /// </summary>
        /// <param name="value">The list of items that was dragged.</param>
        public DragDropEffects CanDrop(IEnumerable<ISerializedEntity> value)
        {
            // A null sequence is treated as empty.
            var entities = value?.ToArray() ?? new ISerializedEntity[0];

            // Only the first entity decides the outcome. An empty drag, a group address item, or
            // an entity from another project is refused; anything else is copied. For example, two
            // data points of the current project give Copy.
            if (value == null 
                || !entities.Any() 
                || entities.First().SourceType == "GroupAddressInformationViewModel" 
                || entities.First().Id.GetProjectId() != this.currentProjectProvider.GetCurrentProjectId().GetProjectId())
            {
                return DragDropEffects.None;
            }

            return DragDropEffects.Copy;
        }

        /// <summary>
        ///     Creates a new converter and inserts it in the logic page model
        /// </summary>
        /// <param name="port">The port where the converter is to be inserted</param>
        /// <param name="nodeMetadataModel">The node metadata of the converter to insert</param>
        /// <param name="lastConverterElement">The last element in converter list</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public void CreateConverter(LogicPortViewModel port, INodeMetadataModel nodeMetadataModel, ILogicNodeViewModel lastConverterElement)
        {
            // All three arguments are required, and they are checked before any model is built.
            if (lastConverterElement == null)
            {
                throw new ArgumentNullException(nameof(lastConverterElement));
            }

            if (nodeMetadataModel == null)
            {
                throw new ArgumentNullException(nameof(nodeMetadataModel));
            }

            if (port == null)
            {
                throw new ArgumentNullException(nameof(port));
            }

            try
            {
                // The port's relevant port is where the type for the first input of the new
                // converter comes from.
                var sourcePort = port.RelevantPort;

                // Handling defaults
                INodeModel nodeModel = new NodeModel(nodeMetadataModel, this.logicApplicationEntryPoint.NodeRuntimeFactory, IdObject.CreateNewId(this.logicApplicationEntryPoint.NodesCollectionUri))
                {
                    IsConverter = true,
                    PortName = port.Name,
                    ParentNode = port.Node.Model.Id.Id,
                    PreviousNode = lastConverterElement.Model.Id.Id,
                    NextNode = string.Empty
                };

                // The new converter is linked by ids: ParentNode is the owning node, PortName its
                // output, PreviousNode the element it follows, and NextNode is empty because it is
                // appended last. Appending C3 to a list that ends in C2 gives C3.PreviousNode = C2
                // and, just below, C2.NextNode = C3.
                var nodeViewModel = LogicNodeViewModelFactory.Create(new Point(0, 0), nodeMetadataModel, this.logicApplicationEntryPoint, nodeModel);
                nodeViewModel.Diagram = this;

                // Receiving element already has converters
                var hadConverters = false;
                // Only an element that is itself a converter gets a forward link. Its updated
                // model is written after the new converter has been created.
                if (lastConverterElement.Model.IsConverter)
                {
                    lastConverterElement.Model.NextNode = nodeModel.Id.Id;
                    hadConverters = true;
                }

                // The order of ConverterList is the chain order. The node is resized so that its
                // outline fits the added converter.
                port.ConverterList.Add(nodeViewModel);

                port.Node.UpdateSize(port);

                // Save
                this.repository.Create(nodeModel);

                if (hadConverters)
                {
                    this.repository.Update(lastConverterElement.Model);
                }
                // Type inference flows through the new converter: from the port's relevant port
                // into the converter's first input, then from the converter's first output into
                // every port this output is connected to.
                TypeInferenceHelper.CalculateTypeInferenceForCreatedConnection(sourcePort, nodeViewModel.NodeInputs.OfType<LogicPortViewModel>().First());

                // check if port has a connection to another port with type inference, recalculate for each as input
                foreach (var targetPort in LogicPortViewModel.GetPortsConnectedViaConnection(port))
                {
                    TypeInferenceHelper.CalculateTypeInferenceForCreatedConnection(nodeViewModel.NodeOutputs.OfType<LogicPortViewModel>().First(),targetPort);
                }

                // Saved immediately under a fixed message key, regardless of lastPerformedAction.
                this.SaveChanges("ConverterAddedToDiagram");
            }
            catch (LogicNodeException e)
            {
                // A node creation error is logged and shown to the user instead of propagating.
                // Other exception types are not caught here.
                var message = string.Format(CultureInfo.CurrentUICulture, Resources.ErrorWhileAddingConverter, nodeMetadataModel.Name, e.Message);
                Log.Error(message, e);
                this.asyncResultNotifier.Notify(message, InfoMessageEventLevel.Error);
            }
        }

        /// <summary>
        ///     Deletes the given converter
        /// </summary>
        /// <param name="logicNodeViewModel">The view model of the converter to be deleted</param>
        /// <exception cref="ArgumentNullException"></exception>
        public void DeleteConverter(ILogicNodeViewModel logicNodeViewModel)
        {
            if (logicNodeViewModel == null)
            {
                throw new ArgumentNullException(nameof(logicNodeViewModel));
            }

            var innerModel = logicNodeViewModel.Model;

            // The converter is found through its parent node and its port name. A converter whose
            // parent or port is not in the diagram is ignored.
            var parentViewModel = Diagram.Nodes.OfType<ILogicNodeViewModel>().FirstOrDefault(x => x.Model.Id.Id.Equals(innerModel.ParentNode));
            var port = parentViewModel?.NodeOutputs.OfType<LogicPortViewModel>().FirstOrDefault(x => x.Name.Equals(innerModel.PortName));
            var converter = port?.ConverterList.FirstOrDefault(x => x.Model.Id.Id.Equals(innerModel.Id.Id));

            // is the converter the one that was selected
            if (converter == null)
            {
                return;
            }

            // The neighbours in the chain are found by the ids stored in the converter's model.
            var previous = port.ConverterList.FirstOrDefault(x => x.Model.Id.Id.Equals(innerModel.PreviousNode));
            var next = port.ConverterList.FirstOrDefault(x => x.Model.Id.Id.Equals(innerModel.NextNode));

            // update model of element that had the deleted element as a predecessor
            if (previous != null)
            {
                // Example: for C1 → C2 → C3, deleting C2 sets C1.NextNode to C3 and
                // C3.PreviousNode to C1. Deleting C1 leaves no previous element, so
                // C2.PreviousNode becomes its ParentNode and C2 is now first.
                previous.Model.NextNode = next?.Model.Id.Id;
                this.repository.Update(previous.Model);
            }

            // update model of element that had the deleted element as a successor
            if (next != null)
            {
                next.Model.PreviousNode = previous == null ? next.Model.ParentNode : previous.Model.Id.Id;
                this.repository.Update(next.Model);
            }

            // update viewmodels of lists
            port.ConverterList.Remove(converter);
            // The view is updated before the repository delete. Because the converter is already
            // out of the list, HandleConverterRemovedFromRepository finds nothing and returns if
            // the repository reports this removal.
            parentViewModel.UpdateSize();

            // This is the element that now feeds the rest of the chain: the port itself when the
            // deleted converter was first, otherwise the first output of the previous converter.
            var inputPort = previous == null ? port : previous.NodeOutputs.OfType<LogicPortViewModel>().First();
            
            if (next != null)
            {
                // With a following converter, inference is recalculated from the feeding element
                // into that converter's first input.
                TypeInferenceHelper.CalculateTypeInferenceForCreatedConnection(inputPort, next.NodeInputs.OfType<LogicPortViewModel>().First());   
            }
            else
            {
                // Otherwise the chain now ends at the feeding element. Inference goes to every
                // port the parent output is connected to, or is recalculated for the feeding port
                // alone when nothing is connected.
                var outputPorts = LogicPortViewModel.GetPortsConnectedViaConnection(port)
                                                    .ToArray();

                // if port is connected, we need to calculate type inference for each target port
                if (outputPorts.Any())
                {
                    foreach (var outputPort in outputPorts)
                    {
                        TypeInferenceHelper.CalculateTypeInferenceForCreatedConnection(inputPort, outputPort);
                    }
                }
                // connection does not exist to another port anymore, recalculate type inference
                else
                {
                    TypeInferenceHelper.CalculateTypeInference((ILogicPortViewModel) inputPort);
                }
            }

            // Save
            this.repository.Delete(logicNodeViewModel.Model);
        }

        /// <summary>
        ///     Execute the drop action.<br />
        ///     i.e. create all selected items from dragging action in the diagram.
        /// </summary>
        /// <param name="selectionTransferObjects">The selected items to create.</param>
        /// <param name="location">The position of the new logic nodes</param>
        public Task ExecuteDrop(IEnumerable<ISerializedEntity> selectionTransferObjects, Point location)
        {
            // A null sequence becomes an empty array, so the checks below always see a list.
            var transferObjects = selectionTransferObjects?.ToArray() ?? new ISerializedEntity[0];

            // Each dragged entity is looked up by id. Entities that are not data point models are
            // dropped at this point.
            var datapoints =
                transferObjects
                    .Select(sto => this.repository.GetById<IServiceObject>(sto.Id) as IDataPointModel)
                    .Where(dataPointModel => dataPointModel != null)
                    .ToArray();

            var nodesToSelect = new List<string>(datapoints.Length);

            // Every created node's id is remembered for the selection after the drop, and its
            // model is created in the repository.
            Action<ILogicNodeViewModel> addAction =
                o =>
                {
                    nodesToSelect.Add(o.Model.Id.Id);
                    this.repository.Create(o.Model);
                };

            // When no data point can be written, read or raise events, the whole drop is refused
            // with one error. An empty list also ends up here, because All over no items is true.
            // Example: three dragged entities where only two resolve to usable data points trigger
            // the missing-data-point error instead.
            if (datapoints.All(dataPointModel => !dataPointModel.OperationFlags.Write && !dataPointModel.OperationFlags.Read && !dataPointModel.OperationFlags.Event))
            {
                this.asyncResultNotifier.Notify(Resources.LogicDiagramViewModel_DropError_DataPointNotWritableOrReadable, InfoMessageEventLevel.Error);
                datapoints = new List<IDataPointModel>().ToArray();
            }
            else if (datapoints.Length < transferObjects.Length)
            {
                this.asyncResultNotifier.Notify(Resources.LogicDiagramViewModel_DropError_MissingDataPoint, InfoMessageEventLevel.Error);
            }

            // Unusable data points are removed before the node kind is chosen.
            datapoints = datapoints.Where(dataPointModel => dataPointModel.OperationFlags.Write || dataPointModel.OperationFlags.Read || dataPointModel.OperationFlags.Event).ToArray();

            // It is possible to write
            // add a write node if none of the data points is readable
            // if at least one of the data point in the selection is readable ask for user whether to add a read or a write node
            if (!datapoints.Any(dp => dp.OperationFlags.Write))
            {
                // Without any writable data point, the drop creates event nodes directly and shows
                // no dialog.
                this.AddNodes(datapoints, "Event", location, addAction);
                this.SaveChanges(DiagramAction.NodeAddedToDiagram);
                this.SelectNewDataPointNodes(nodesToSelect);
                return Task.FromResult<object>(null);
            }

            if (!datapoints.Any(dp => dp.OperationFlags.Read || dp.OperationFlags.Event))
            {
                // Without any readable or event data point, the drop creates action nodes
                // directly.
                this.AddNodes(datapoints, "Action", location, addAction);
                this.SaveChanges(DiagramAction.NodeAddedToDiagram);
                this.SelectNewDataPointNodes(nodesToSelect);
                return Task.FromResult<object>(null);
            }

            // A mixed selection asks the user. The continuation runs on the caller's
            // synchronization context, so it can change the diagram.
            return this.dialogService.ShowDialogAsync(new ChooseDataPointDialogViewModel()).ContinueWith(
                t =>
                {
                    // A faulted dialog task rethrows its aggregate exception from the
                    // continuation. A cancelled dialog adds no nodes.
                    if (t.Exception != null)
                    {
                        throw t.Exception;
                    }

                    if (t.IsCanceled)
                    {
                        return;
                    }

                    // The dialog result chooses the node kind: "Action" keeps the writable data
                    // points, and any other result keeps the readable and event ones. Example: two
                    // writable and one readable data point with "Action" chosen give two action
                    // nodes and a warning that one was skipped.
                    var filteredDatapoints = t.Result == "Action" ?
                                            datapoints.Where(dp => dp.OperationFlags.Write).ToList() :
                                            datapoints.Where(dp => dp.OperationFlags.Read || dp.OperationFlags.Event).ToList();

                    this.AddNodes(filteredDatapoints, t.Result, location, addAction);
                    this.SaveChanges(DiagramAction.NodeAddedToDiagram);

                    this.SelectNewDataPointNodes(nodesToSelect);
                    // The warning names how many data points did not fit the chosen kind, using
                    // the message for the kind that was left out.
                    if (datapoints.Length > filteredDatapoints.Count)
                    {
                        this.asyncResultNotifier.Notify(
                            string.Format(
                                CultureInfo.CurrentCulture,
                                t.Result == "Action"
                                    ? Resources
                                        .LogicDiagramViewModel_DropMessage_EventDataPointsSkipped
                                    : Resources
                                        .LogicDiagramViewModel_DropMessage_WriteDataPointsSkipped,
                                datapoints.Length - filteredDatapoints.Count),
                            InfoMessageEventLevel.Warning);
                    }
                },
                TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        ///     Saves the current changes
        /// </summary>
        public void SaveChanges()
        {
            // Example: after a node move, lastPerformedAction is LogicNodeMoved and becomes the
            // message key. With None, the generic DiagramElementsChanged key is used.
            this.SaveChanges(this.lastPerformedAction == DiagramAction.None ? "DiagramElementsChanged" : this.lastPerformedAction.ToString());
        }

        /// <summary>
        ///     Saves the last change with the action as message
        /// </summary>
        public void SaveChanges(DiagramAction action, params LocalizationElement[] localizationElement)
        {
            // Same mapping as the parameterless overload, except that the action and the
            // localization arguments come from the caller.
            this.SaveChanges(action == DiagramAction.None ? "DiagramElementsChanged" : action.ToString(), localizationElement);
        }

        /// <summary>
        ///     Navigates to the data point view
        /// </summary>
        /// <param name="dataPointToSelect">The data point to select</param>
        public void NavigateToDataPointView(IIdObject dataPointToSelect)
        {
            // The opened project view is navigated first, then the data point container view. Both
            // requests target MiddleRegion.
            var navigationRequests = new List<INavigationRequest>();
            var currentProjectId = this.currentProjectProvider.GetCurrentProjectId();

            // project
            navigationRequests.Add(
                this.navigationRequestCreator.CreateNavigationRequest(
                    "OpenedProject",
                    "MiddleRegion",
                    currentProjectId,
                    null,
                    true));

            // datapoint
            if (dataPointToSelect != null)
            {
                // The data point to select is passed to the container view as its URI string.
                var viewThatNeedsParameter = new Dictionary<string, string> { { "UriItemToSelect", dataPointToSelect.UriString } };
                navigationRequests.Add(
                    this.navigationRequestCreator.CreateNavigationRequest(
                        ViewNames.DataPointContainerView,
                        "MiddleRegion",
                        null,
                        viewThatNeedsParameter,
                        false));
            }
            else
            {
                navigationRequests.Add(this.navigationRequestCreator.CreateNavigationRequest(ViewNames.DataPointContainerView, "MiddleRegion", null, null, false));
            }

            // The breadcrumbs are reset before the request queue runs, so the history starts with
            // this navigation.
            this.navigationHistory.ResetBreadCrumbs();
            this.navigationRequestPerformer.PerformNavigation(navigationRequests);
        }

        /// <summary>
        ///     Displays the message in the in-app notification box
        /// </summary>
        /// <param name="message">The message</param>
        public void ShowError(string message)
        {
            this.asyncResultNotifier.Notify(message, InfoMessageEventLevel.Error);
        }

        /// <summary>
        ///     Releases all attached event listeners, the diagram and all node elements.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            // The selection is dropped, so the default of selecting the page itself is not kept
            // either.
            this.selectedItem = null;

            this.cancelTokenSource?.Dispose();
            this.startDragConnectionTask?.Dispose();
            this.cancelDragConnectionTask?.Dispose();

            // The repository collection handlers are removed explicitly and the collections are
            // dropped, so repository changes no longer reach this instance.
            if (this.repositoryConnectionCollection is not null)
            {
                this.repositoryConnectionCollection.RemoveCollectionChangeHandler(this.HandleRepositoryConnectionCollectionChange);
                this.repositoryConnectionCollection = null;
            }

            if (this.repositoryNodeCollection is not null)
            {
                this.repositoryNodeCollection.RemoveCollectionChangeHandler(this.HandleRepositoryNodesCollectionChange);
                this.repositoryNodeCollection = null;
            }

            // UnloadDiagram disposes every node and connection view model and empties the diagram.
            this.UnloadDiagram();

            if (this.SimulationViewModel != null)
            {
                this.SimulationViewModel.Dispose();
                this.SimulationViewModel = null;
            }

            // Unsubscribing from the static popup event matters because a static event keeps every
            // subscriber reachable.
            SelsatiaPopup.RefCountChanged -= this.SelsatiaPopupOnRefCountChanged;

            if (Application.Current != null)
            {
                Application.Current.Exit -= this.HandleApplicationExit;
            }
        }

        /// <summary>
        /// Rebuilds each port's converter list in chain order from the flat set of converter view
        /// models, grouped by parent id. The walk starts at the converter whose PreviousNode is the
        /// parent id and then repeatedly moves to the converter whose PreviousNode is the last id
        /// added. Example: C2 (prev C1), C1 (prev P) and C3 (prev C2) come out as C1, C2, C3; a
        /// converter that cannot be reached this way is left out.
        /// </summary>
        private static void LoadDiagramConverter(IDiagramModel dgr, Dictionary<string, List<ILogicNodeViewModel>> converterList)
        {
            foreach (var kvp in converterList)
            {
                var parent = dgr.Nodes.OfType<ILogicNodeViewModel>().FirstOrDefault(n => n.Model.Id.Id == kvp.Key);
                // Converters whose parent node is not in the diagram are skipped.
                if (parent == null)
                {
                    continue;
                }

                foreach (var portConverterList in kvp.Value.GroupBy(x => x.PortName))
                {
                    var port = parent.NodeOutputs.OfType<LogicPortViewModel>().FirstOrDefault(x => x.Name == portConverterList.Key as string);
                    if (port == null)
                    {
                        continue;
                    }

                    // A port with no converter pointing back to the parent gets no converters at
                    // all.
                    var currentModel = portConverterList.FirstOrDefault(x => x.Model.PreviousNode == parent.Model.Id.Id);

                    if (currentModel == null)
                    {
                        continue;
                    }

                    port.ConverterList.Add(currentModel);
                    var previous = currentModel.Model.Id.Id;

                    do
                    {
                        currentModel = portConverterList.FirstOrDefault(x => x.Model.PreviousNode == previous);
                        if (currentModel != null)
                        {
                            previous = currentModel.Model.Id.Id;
                            port.ConverterList.Add(currentModel);
                        }
                    }
                    while (currentModel != null);
                }

                // Force calculating size
                parent.UpdateSize();
            }
        }

        /// <summary>
        /// Focus goes to the first selected node element found in the main window's visual tree.
        /// Nothing happens if no node element is selected.
        /// </summary>
        private static void RefocusSelectedNode()
        {
            var selectedNode = Application.Current.MainWindow.GetVisualChildren<DiagramNodeElement>().FirstOrDefault(x => x.IsSelected);
            selectedNode?.Focus();
        }

        private void SelectNewDataPointNodes(List<string> nodesToSelect)
        {
            // Every other selection is cleared first, so afterwards only the given node ids are
            // selected.
            this.diagram.Nodes.OfType<ILogicNodeViewModel>().Where(n => n.IsSelected).ToList().ForEach(n => n.IsSelected = false);

            foreach (var node in this.diagram.Nodes.OfType<ILogicNodeViewModel>().Where(n => nodesToSelect.Contains(n.Model.Id.Id)))
            {
                node.IsSelected = true;
            }

            // RefreshSelection lets the view bring its own selection in line with the flags set on
            // the view models.
            this.OnRefreshSelection();
        }

        private void HandleConnectionPropertyChange(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Ignored during a simulation. Otherwise the change is recorded as a connection change
            // only if no other action is pending.
            if (this.BlockDiagramUpdates())
            {
                return;
            }

            this.SetLastAction(DiagramAction.ConnectionChanged);
        }

        /// <summary>
        /// For each data point, builds a data point node of the chosen kind at the given location
        /// and passes it to addAction. A failure for one data point is logged and shown, and the
        /// loop continues with the next one.
        /// </summary>
        private void AddNodes(IEnumerable<IDataPointModel> datapoints, string result, Point location, Action<ILogicNodeViewModel> addAction)
        {
            foreach (var datapoint in datapoints)
            {
                try
                {
                    // "Action", in any letter case, selects the newest action node metadata; any
                    // other result selects the event node.
                    var nodeMetadata = this.library.GetNewestNodeMetadataModel(
                        result.Equals("Action", StringComparison.OrdinalIgnoreCase) ? "LogicModule.Nodes.DatapointAction" : "LogicModule.Nodes.DatapointEvent");

                    if (nodeMetadata == null)
                    {
                        this.asyncResultNotifier.Notify(Resources.LogicDiagramViewModel_DropError_MissingNode, InfoMessageEventLevel.Error);
                        // This exception is caught by the general handler below, so only this data
                        // point is skipped.
                        throw new ArgumentException("The node meta data could not retrived from the node library controller.");
                    }

                    // The temporary view model is disposed at the end of the block. Only its model
                    // is kept, and addAction creates that model in the repository.
                    using (var nodeViewModel = LogicNodeViewModelFactory.Create(location, nodeMetadata, this.logicApplicationEntryPoint))
                    {
                        // Only a node that has a title parameter is bound and added. Without one,
                        // nothing is added for this data point.
                        var titlePropery = nodeViewModel.PropertyInputs.Cast<LogicPortViewModel>().FirstOrDefault(p => p.Model.IsTitleParameter);
                        if (titlePropery is not null)
                        {
                            titlePropery.Node.Diagram = this;
                            titlePropery.Model.SourceEntity = datapoint;
                            titlePropery.Model.SourceEntityType = "datapoint";
                            // The title parameter holds the data point as its source entity and a
                            // value built by the data point factory. The node takes the data
                            // point's name.
                            titlePropery.Model.Value = this.logicApplicationEntryPoint.DataPointFactory.Create(datapoint);
                            titlePropery.Node.Name = datapoint.EntityName;

                            // The node is marked clean because its whole model is created in the
                            // repository.
                            nodeViewModel.IsDirty = false;
                            addAction(nodeViewModel);
                        }
                    }

                    // Each further node is placed 72 units lower, so several dropped data points
                    // form a column below the drop point.
                    location.Y += 72;
                }
                catch (LogicNodeException e)
                {
                    var message = string.Format(CultureInfo.CurrentUICulture, Resources.CouldNotAddDatapoint, e.Message);
                    Log.Error(message, e);
                    this.asyncResultNotifier.Notify(message, InfoMessageEventLevel.Error);
                }
                catch (Exception e)
                {
                    Log.Error(Resources.LogicDiagramViewModel_DropError_NodeCouldNotBeCreated, e);
                    this.asyncResultNotifier.Notify(Resources.LogicDiagramViewModel_DropError_NodeCouldNotBeCreated, InfoMessageEventLevel.Error);
                }
            }
        }

        private void AddDiagramListener()
        {
            if (this.diagram != null)
            {
                // Connections drawn in the diagram are built for this page's connection
                // collection, and relocating an end of a connection is validated.
                this.diagram.DefaultConnectionBuilder = new LogicConnectionBuilder { ConnectionCollectionUri = this.logicApplicationEntryPoint.ConnectionCollectionUri };
                this.diagram.ConnectionRelocator = new ValidatingConnectionRelocator();

                if (this.diagram.Nodes is INotifyCollectionChanged nodeCollection)
                {
                    // The collection subscriptions are tied to this view model's lifetime through
                    // AddDisposable.
                    this.AddDisposable(nodeCollection.AddCollectionChangeHandler(this.HandleDiagramNodeCollectionChange));
                }

                if (this.diagram.Connections is INotifyCollectionChanged connectionCollection)
                {
                    this.AddDisposable(connectionCollection.AddCollectionChangeHandler(this.HandleDiagramConnectionCollectionChange));
                }
            }
        }

        private void AttachNodeEventListeners(ILogicNodeViewModel node)
        {
            // Node property changes feed lastPerformedAction through HandleNodePropertyChanges.
            this.AddDisposable(node.AddPropertyChangeHandler(this.HandleNodePropertyChanges));
        }

        private bool CanExecuteRenameSelectedItem()
        {
            // Rename applies to a single node or to the page. Connections and other selections
            // cannot be renamed.
            return this.selectedItem is ILogicNodeViewModel || this.selectedItem == this;
        }

        private void DeleteDiagrammItem()
        {
            // Nothing is deleted while a simulation runs.
            if (this.isSimulationRunning)
            {
                return;
            }

            // Only selected items are deleted, connections first and then nodes. Removing them
            // from the diagram collections triggers the handlers that delete their models from the
            // repository.
            var connectionModels = this.Diagram.Connections.OfType<ConnectionViewModel>().Where(n => n.IsSelected).ToList();
            var ndoes = this.Diagram.Nodes.OfType<LogicNodeViewModel>().Where(n => n.IsSelected).ToList();
            var numberOfItemsToDelete = connectionModels.Count + ndoes.Count;
            if (numberOfItemsToDelete == 0)
            {
                return;
            }

            foreach (var connectionModel in connectionModels)
            {
                this.Diagram.Connections.Remove(connectionModel);
            }

            foreach (var nodeModel in ndoes)
            {
                this.Diagram.Nodes.Remove(nodeModel);
            }

            // The save message reflects what was deleted: several items, one node, or one
            // connection. This overwrites whatever the removal handlers recorded.
            if (numberOfItemsToDelete > 1)
            {
                this.lastPerformedAction = DiagramAction.ItemsRemovedFromDiagram;
            }
            else
            {
                this.lastPerformedAction = ndoes.Count > 0 ? DiagramAction.NodeRemovedFromDiagram : DiagramAction.ConnectionRemovedFromDiagram;
            }

            this.SaveChanges();
        }

        private void ExecuteRenameLogicPages()
        {
            // The page is renamed only while the page itself is the selection.
            if (this.selectedItem != this)
            {
                return;
            }

            // The selected library tab is copied into the page model before the rename.
            this.model.SelectedTabIndex = this.libraryViewModel.SelectedTabIndex;
            this.pageManagementController.Rename(new Collection<LogicPageModel> { this.model }, this.tempName);
            // If the model name differs from the typed name after the rename, the pending text is
            // dropped, so Name shows the model's name again.
            if (this.model.Name != this.tempName)
            {
                this.tempName = null;
                this.RaisePropertyChanged(() => this.Name, this.RaisePropertyChanged);
            }

            this.SaveChanges("DiamgramSettingsChanged");
        }

        private void ExecuteRenameSelectedItem()
        {
            switch (this.selectedItem)
            {
                case ILogicNodeViewModel logicNode:
                    // A node runs its own rename command. When the page is selected, focus moves
                    // to the page's name field instead.
                    logicNode.IsNameFocused = false;
                    logicNode.RenameCommand.Execute();
                    break;
                case LogicDiagramViewModel diagramViewModel when diagramViewModel == this:
                    this.IsNameFocused = true;
                    break;
            }
        }

        private void ExecuteShowGridLines(bool? value)
        {
            // null counts as showing grid lines; only an explicit false hides them.
            this.IsGridLinesEnabled = value != false;
        }

        private void ExecuteStandardZoom(string value)
        {
            // The parameter is ignored. A zoom of 1 goes through the Zoom setter, which clamps it,
            // updates the slider and persists it.
            this.Zoom = 1;
        }

        private void SelsatiaPopupOnRefCountChanged(object sender, EventArgs eventArgs)
        {
            // Zoom and scrolling are disabled whenever at least one popup is open, and enabled
            // again when the last one closes.
            this.IsZoomEnabled = SelsatiaPopup.RefCount == 0;
        }

        private void HandleConnectionAddedToDiagram(NotifyCollectionChangedEventArgs args)
        {
            foreach (var diagramConnection in args.NewItems.OfType<ConnectionViewModel>())
            {
                // A connection that came from the repository is not written back. It is only added
                // and subscribed when no diagram connection has the same Data.
                if (diagramConnection.Model.IsRepositoryModified)
                {
                    if (this.Diagram.Connections.All(x => x.Data != diagramConnection.Data))
                    {
                        this.Diagram.Connections.Add(diagramConnection);

                        this.AddDisposable(diagramConnection.AddPropertyChangeHandler(this.HandleConnectionPropertyChange));
                    }
                }
                else if (!this.repository.IsReadOnly)
                {
                    // A connection drawn by the user is synced into its model and created in the
                    // repository, unless the repository is read-only.
                    diagramConnection.SyncWithModel(true);
                    var connectionModel = diagramConnection.Model;
                    this.repository.Create(connectionModel);

                    // every time we add a new connection, set the IsDirty flag of relevant nodeviewmodels
                    ((LogicConnectionPointViewModel)diagramConnection.FromConnectionPoint).PortViewModel.Node.IsDirty = true;
                    ((LogicConnectionPointViewModel)diagramConnection.ToConnectionPoint).PortViewModel.Node.IsDirty = true;

                    // Assigned directly, so a connection addition replaces any earlier pending
                    // action.
                    this.lastPerformedAction = DiagramAction.ConnectionAddedToDiagram;

                    this.AddDisposable(diagramConnection.AddPropertyChangeHandler(this.HandleConnectionPropertyChange));

                    // Type inference runs from the source port to the target port of the new
                    // connection.
                    var targetPort = ((LogicConnectionPointViewModel)diagramConnection.ToConnectionPoint).PortViewModel;
                    TypeInferenceHelper.CalculateTypeInferenceForCreatedConnection(((LogicConnectionPointViewModel)diagramConnection.FromConnectionPoint).PortViewModel, targetPort);
                }

                // The flag is cleared for every new connection, so later changes to it count as
                // designer changes.
                diagramConnection.Model.IsRepositoryModified = false;
            }
        }

        private void HandleConnectionAddedToRepository(NotifyCollectionChangedEventArgs args)
        {
            foreach (var connectionModel in args.NewItems.OfType<ConnectionModel>())
            {
                // Virtual connections are never shown in the diagram.
                if (connectionModel.IsVirtual)
                {
                    continue;
                }

                // A connection that is new to the diagram is built from its model. An existing one
                // with the same id only takes the new model object.
                var diagramConnection = this.Diagram.Connections.OfType<ConnectionViewModel>().FirstOrDefault(x => x.Model.Id.Id == connectionModel.Id.Id);
                if (diagramConnection == null)
                {
                    LogicConnectionBuilder.CreateConnection(this.Diagram, connectionModel, true);
                }
                else
                {
                    // update model
                    diagramConnection.Model = connectionModel;
                }
            }
        }

        private void HandleConnectionRemovedFromDiagram(NotifyCollectionChangedEventArgs args)
        {
            // With a read-only repository, removals in the diagram are not written back.
            if (this.repository.IsReadOnly)
            {
                return;
            }

            foreach (var diagramConnection in args.OldItems.OfType<ConnectionViewModel>())
            {
                // Removals that the repository caused are skipped. For a user removal,
                // IsDesignerModified is set first, so HandleConnectionRemovedFromRepository leaves
                // the diagram alone when the repository reports this delete.
                if (!diagramConnection.Model.IsRepositoryModified)
                {
                    diagramConnection.Model.IsDesignerModified = true;

                    // every time we remove a connection, set the IsDirty flag of relevant nodeviewmodels
                    ((LogicConnectionPointViewModel)diagramConnection.FromConnectionPoint).PortViewModel.Node.IsDirty = true;
                    ((LogicConnectionPointViewModel)diagramConnection.ToConnectionPoint).PortViewModel.Node.IsDirty = true;

                    this.repository.Delete(diagramConnection.Model);
                    diagramConnection.Model.IsRepositoryModified = false;
                    this.SetLastAction(DiagramAction.ConnectionRemovedFromDiagram);

                    // Type inference is recalculated for the ports of the removed connection.
                    TypeInferenceHelper.CalculateTypeInferenceForDeletedConnection(diagramConnection);
                }
            }
        }

        private void HandleConnectionRemovedFromRepository(NotifyCollectionChangedEventArgs args)
        {
            // Nothing to do without removed items or without a diagram.
            if (args.OldItems == null || this.Diagram == null)
            {
                return;
            }

            foreach (var connectionModel in args.OldItems.OfType<ConnectionModel>())
            {
                var diagramConnection = this.Diagram.Connections.OfType<ConnectionViewModel>().FirstOrDefault(x => x.Model != null && x.Model.Id.Id == connectionModel.Id.Id);
                if (diagramConnection != null)
                {
                    // connection was only delete in the repository but could still exist in the designer
                    if (!diagramConnection.Model.IsDesignerModified)
                    {
                        // The removal is marked as repository-driven before it happens, so
                        // HandleConnectionRemovedFromDiagram does not delete the model a second
                        // time.
                        diagramConnection.Model.IsRepositoryModified = true;
                        this.Diagram.Connections.Remove(diagramConnection);
                    }

                    // reset the flag so that repository can be changed in hste diagramm
                    diagramConnection.Model.IsDesignerModified = false;
                }
            }
        }

        /// <summary>
        /// Creates or updates the view models of converters that arrived through the repository,
        /// grouped by parent id. Each converter is matched to its port through the right-edge
        /// connection point with the same port name. Existing converters only take the new model.
        /// All creation failures are reported together after the loop.
        /// </summary>
        private void HandleConverterList(Dictionary<string, List<INodeModel>> converterList)
        {
            var errors = new List<string>();
            foreach (var kvp in converterList)
            {
                var parent = this.Diagram.Nodes.OfType<ILogicNodeViewModel>().FirstOrDefault(x => x.Model.Id.Id == kvp.Key);
                if (parent != null)
                {
                    foreach (var nodeModel in kvp.Value)
                    {
                        // Converter connections are avail in the connection points of the port
                        var portViewModel = parent.ConnectionPoints.OfType<LogicConnectionPointViewModel>().FirstOrDefault(x => x.Edge == Edge.Right && x.PortViewModel.Name == nodeModel.PortName);

                        // just to be safe
                        if (portViewModel == null)
                        {
                            continue;
                        }

                        var converter = portViewModel.PortViewModel.ConverterList.FirstOrDefault(x => x.Model.Id.Id == nodeModel.Id.Id);

                        if (converter == null)
                        {
                            try
                            {
                                // A new converter is inserted first when it follows the parent
                                // directly, right after its predecessor when that predecessor is
                                // in the list, and appended when it is not.
                                var vm = LogicNodeViewModelFactory.Create(this.Diagram, nodeModel, this.logicApplicationEntryPoint, true);
                                vm.Diagram = this;
                                this.AttachNodeEventListeners(vm);

                                // handle predecessor
                                if (nodeModel.PreviousNode == nodeModel.ParentNode)
                                {
                                    // first element of list
                                    portViewModel.PortViewModel.ConverterList.Insert(0, vm);
                                }
                                else
                                {
                                    var previousElement = portViewModel.PortViewModel.ConverterList.FirstOrDefault(x => x.Model.Id.Id == nodeModel.PreviousNode);
                                    if (previousElement == null)
                                    {
                                        portViewModel.PortViewModel.ConverterList.Add(vm);
                                    }
                                    else
                                    {
                                        var insertIndex = portViewModel.PortViewModel.ConverterList.IndexOf(previousElement) + 1;
                                        if (insertIndex > portViewModel.PortViewModel.ConverterList.Count)
                                        {
                                            insertIndex = portViewModel.PortViewModel.ConverterList.Count;
                                        }

                                        portViewModel.PortViewModel.ConverterList.Insert(insertIndex, vm);
                                    }
                                }

                                parent.UpdateSize();
                            }
                            // this shouldnt happen as converter filter is applied. However if the addon uninstalled, we wont be able to load its converters
                            catch (LogicNodeException ex)
                            {
                                // A converter that cannot be created is logged and collected. The
                                // collected failures are shown in one notification.
                                Log.Error(
                                    $"Could not create Converter '{nodeModel.Name}' of type '{nodeModel.FullTypeName}'", ex);
                                errors.Add(
                                    $"Could not create Converter '{nodeModel.Name}' of type '{nodeModel.FullTypeName}'");
                            }
                        }
                        else
                        {
                            // An existing converter keeps its view model and only takes the new
                            // model.
                            converter.Model = nodeModel;
                        }
                    }
                }
            }

            // show errors
            if (errors.Any())
            {
                this.asyncResultNotifier.Notify(string.Join(Environment.NewLine, errors), InfoMessageEventLevel.Error);
            }
        }

        /// <summary>
        /// Removes a converter from its port's list after the repository deleted it, and resizes
        /// the owning node.
        /// </summary>
        private void HandleConverterRemovedFromRepository(INodeModel nodeModel)
        {
            var parentViewModel = this.Diagram.Nodes.OfType<ILogicNodeViewModel>().FirstOrDefault(x => x.Model.Id.Id.Equals(nodeModel.ParentNode));
            var port = parentViewModel?.NodeOutputs.OfType<LogicPortViewModel>().FirstOrDefault(x => x.Name.Equals(nodeModel.PortName));
            var converter = port?.ConverterList.FirstOrDefault(x => x.Model.Id.Id.Equals(nodeModel.Id.Id));

            // is the converter the one that was selected
            if (converter == null)
            {
                return;
            }

            // another viewer could have already removed this
            if (converter.Model.IsDesignerModified)
            {
                // A converter that the designer removed itself is not removed a second time.
                return;
            }

            port.ConverterList.Remove(converter);
            parentViewModel.UpdateSize();
        }

        private void HandleDeviceCollectionChange(object sender, NotifyCollectionChangedEventArgs args)
        {
            // Only Add and Remove are handled. Other collection actions leave AvailableDevices
            // unchanged.
            if (args.Action == NotifyCollectionChangedAction.Add)
            {
                var newDevices = args.NewItems.OfType<IPhysicalDeviceModel>().ToList();

                foreach (var device in newDevices)
                {
                    this.AddAvailableDevice(device);
                }
            }
            else if (args.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in args.OldItems.OfType<IPhysicalDeviceModel>())
                {
                    // Entries are matched by device id.
                    var deviceListEntry = this.AvailableDevices.FirstOrDefault(x => x.Id == item.Id.Id);
                    if (this.AvailableDevices.Contains(deviceListEntry))
                    {
                        this.AvailableDevices.Remove(deviceListEntry);
                    }
                }
            }
        }

        private void AddAvailableDevice(IPhysicalDeviceModel device)
        {
            // Only devices with a sub device of application type Logic can be chosen to run the
            // page.
            if (this.allDevicesCollectionProvider.GetSubDevices<ISubDeviceModel>(device).Any(sd => sd.ApplicationTypes.Contains(ApplicationType.Logic)))
            {
                this.AvailableDevices.Add(new DeviceListEntry(device));
            }
        }

        private void HandleDiagramConnectionCollectionChange(object sender, NotifyCollectionChangedEventArgs args)
        {
            // Diagram changes made during a simulation are neither persisted nor recorded.
            if (this.BlockDiagramUpdates())
            {
                return;
            }

            if (args is not null)
            {
                if (args.Action == NotifyCollectionChangedAction.Add)
                {
                    this.HandleConnectionAddedToDiagram(args);
                }

                if (args.Action == NotifyCollectionChangedAction.Remove)
                {
                    this.HandleConnectionRemovedFromDiagram(args);
                }
            }
        }

        private void HandleDiagramNodeCollectionChange(object sender, NotifyCollectionChangedEventArgs args)
        {
            if (this.BlockDiagramUpdates())
            {
                return;
            }

            if (args is not null)
            {
                if (args.Action == NotifyCollectionChangedAction.Add)
                {
                    this.HandleNodeAddedToDiagram(args);
                }

                if (args.Action == NotifyCollectionChangedAction.Remove)
                {
                    this.HandleNodeRemovedFromDiagram(args);
                }
            }
        }

        /// <summary>
        /// True only while a simulation view model exists and a simulation runs. Every collection
        /// handler returns early then, and StopSimulation rebuilds the diagram from the repository
        /// afterwards.
        /// </summary>
        private bool BlockDiagramUpdates()
        {
            return this.SimulationViewModel != null && this.IsSimulationRunning;
        }

        private void HandleModelChanges(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // A name change coming from the model replaces any pending rename text.
            if (propertyChangedEventArgs.PropertyName == nameof(this.Name))
            {
                this.tempName = null;
            }
            else if (propertyChangedEventArgs.PropertyName == nameof(this.model.DeviceId))
            {
                // The device id is copied into the field directly, and bindings on
                // AssociatedDeviceId are notified.
                this.associatedDeviceId = this.model.DeviceId;
                this.RaisePropertyChanged(() => this.AssociatedDeviceId, this.RaisePropertyChanged);
            }
            else if (propertyChangedEventArgs.PropertyName == nameof(this.model.IsActive))
            {
                // Keeps the view model's running state in line with the model.
                this.IsActive = this.model.IsActive;
            }

            // An empty property name tells WPF bindings that every property may have changed.
            this.RaisePropertyChanged(string.Empty);
        }

        private void HandleNodeAddedToDiagram(NotifyCollectionChangedEventArgs args)
        {
            foreach (var diagramNode in args.NewItems.OfType<LogicNodeViewModel>())
            {
                // A node that came from the repository is only added and wired if no diagram node
                // has the same Data. Its type metadata is reloaded once the library controller is
                // done.
                if (diagramNode.Model.IsRepositoryModified)
                {
                    if (this.Diagram.Nodes.All(x => x.Data != diagramNode.Data))
                    {
                        this.Diagram.Nodes.Add(diagramNode);
                        
                        this.libraryViewModel.ExecuteWhenControllerIsDone((() =>
                        {
                            this.LoadDiagramNodeTypeNames(this.diagram);
                        }));
                        this.AttachNodeEventListeners(diagramNode);
                    }
                }
                else
                {
                    // A node the user placed is created in the repository, saved at once, and
                    // becomes the only selection.
                    this.AttachNodeEventListeners(diagramNode);
                    this.repository.Create(diagramNode.Model);

                    // With the feature toggle on, the node's title parameter popup opens right
                    // after the drop, when the command allows it.
                    if (FeatureToggle.Instance["ShowDataPointPopupOnDragAndDrop"] && diagramNode.TitleParameterTogglePopupCommand.CanExecute())
                    {
                        diagramNode.TitleParameterTogglePopupCommand.Execute();
                    }

                    // Avoid overwrite lastperformedaction
                    this.SetLastAction(DiagramAction.NodeAddedToDiagram);
                    // The save uses NodeAddedToDiagram unless an earlier action is pending.
                    this.SaveChanges();
                    this.SelectNewDataPointNodes(new List<string> { diagramNode.Model.Id.Id });
                }

                // Every added node is attached to this view model, and its repository flag is
                // cleared.
                diagramNode.Diagram = this;
                diagramNode.Model.IsRepositoryModified = false;
            }
        }

        private void HandleNodeAddedToRepository(NotifyCollectionChangedEventArgs args)
        {
            if (args.NewItems == null)
            {
                return;
            }

            // Converters are collected per parent id and handled after the regular nodes, so their
            // parents already exist.
            var converterList = new Dictionary<string, List<INodeModel>>();

            // more failed items possible
            var failedNodes = new List<string>();
            foreach (var nodeModel in args.NewItems.OfType<INodeModel>())
            {
                if (nodeModel.IsConverter)
                {
                    if (!converterList.TryGetValue(nodeModel.ParentNode, out var list))
                    {
                        list = new List<INodeModel>();
                        converterList.Add(nodeModel.ParentNode, list);
                    }

                    list.Add(nodeModel);
                }
                else
                {
                    // Marked as repository-driven while its view model is created. If
                    // HandleNodeAddedToDiagram runs for this node, it takes the repository branch
                    // and does not create the model again.
                    nodeModel.IsRepositoryModified = true;

                    var currentViewModel = this.Diagram.Nodes.OfType<ILogicNodeViewModel>().FirstOrDefault(x => x.Model.Id.Id == nodeModel.Id.Id);
                    try
                    {
                        if (currentViewModel == null)
                        {
                            var nodeViewModel = LogicNodeViewModelFactory.Create(this.Diagram, nodeModel, this.logicApplicationEntryPoint, true);
                            nodeViewModel.Diagram = this;
                            this.AttachNodeEventListeners(nodeViewModel);
                        }
                        else
                        {
                            // update model
                            currentViewModel.Model = nodeModel;
                            // An existing node that received a new model becomes the selection.
                            this.SelectedItem = currentViewModel;
                        }

                        nodeModel.IsRepositoryModified = false;
                    }
                    catch (LogicNodeException ex)
                    {
                        Log.Error($"Could not create Converter '{nodeModel.Name}' of type '{nodeModel.FullTypeName}'", ex);
                        failedNodes.Add($"Can't create logic node '{nodeModel.Name}' of Type '{nodeModel.FullTypeName}");
                    }
                }
            }

            // Show errors
            if (failedNodes.Any())
            {
                this.asyncResultNotifier.Notify(string.Join(Environment.NewLine, failedNodes), InfoMessageEventLevel.Error);
                return;
            }

            this.HandleConverterList(converterList);
        }

        private void HandleNodeRemovedFromDiagram(NotifyCollectionChangedEventArgs args)
        {
            foreach (var diagramNode in args.OldItems.OfType<ILogicNodeViewModel>())
            {
                this.RemoveNodeEventListeners(diagramNode);
                // A user removal is flagged first. Then the converters on all outputs and the node
                // itself are deleted from the repository.
                if (!diagramNode.Model.IsRepositoryModified)
                {
                    diagramNode.Model.IsDesignerModified = true;

                    // CATCH NODES WITH CONVERTER ADDED:
                    foreach (var converter in diagramNode.NodeOutputs.OfType<LogicPortViewModel>().SelectMany(output => output.ConverterList))
                    {
                        this.repository.Delete(converter.Model);
                    }

                    this.repository.Delete(diagramNode.Model);
                    this.SetLastAction(DiagramAction.NodeRemovedFromDiagram);
                }

                // The flag is cleared in both cases, so the next removal is judged on its own.
                diagramNode.Model.IsRepositoryModified = false;
            }
        }

        private void HandleNodeRemovedFromRepository(NotifyCollectionChangedEventArgs args)
        {
            if (args.OldItems == null)
            {
                return;
            }

            foreach (var nodeModel in args.OldItems.OfType<INodeModel>())
            {
                // Converters leave only their port's list. Regular nodes leave the diagram.
                if (nodeModel.IsConverter)
                {
                    this.HandleConverterRemovedFromRepository(nodeModel);
                }
                else
                {
                    this.HandleNodeRemovedFromRepository(nodeModel);
                }
            }
        }

        private void HandleNodeRemovedFromRepository(INodeModel nodeModel)
        {
            var node = this.Diagram.Nodes.OfType<LogicNodeViewModel>().FirstOrDefault(x => x.Model.Id.Id == nodeModel.Id.Id);
            if (node != null)
            {
                // was deleted in designer
                if (!node.Model.IsDesignerModified)
                {
                    // The node and every connection that starts or ends at it are flagged as
                    // repository-driven, so the diagram removal handlers do not write the
                    // deletions back.
                    node.Model.IsRepositoryModified = true;
                    this.Diagram.Connections.OfType<ConnectionViewModel>().Where(x => x.Model.From == node.Model.Id.Id || x.Model.To == node.Model.Id.Id)
                        .ForEach(
                            c =>
                            {
                                c.Model.IsRepositoryModified = true;
                            });

                    this.Diagram.Nodes.Remove(node);
                }

                // reset so that it can be changed in diagram
                node.Model.IsDesignerModified = false;
            }
        }

        private void HandleRepositoryConnectionCollectionChange(object sender, NotifyCollectionChangedEventArgs args)
        {
            if (this.BlockDiagramUpdates())
            {
                return;
            }

            // Only Add and Remove are mirrored into the diagram.
            if (args.Action == NotifyCollectionChangedAction.Add)
            {
                this.HandleConnectionAddedToRepository(args);
            }

            if (args.Action == NotifyCollectionChangedAction.Remove)
            {
                this.HandleConnectionRemovedFromRepository(args);
            }
        }

        private void HandleRepositoryNodesCollectionChange(object sender, NotifyCollectionChangedEventArgs args)
        {
            if (this.BlockDiagramUpdates())
            {
                return;
            }

            // Same filtering as for connections: blocked during simulation, and only Add and
            // Remove are handled.
            if (args.Action == NotifyCollectionChangedAction.Add)
            {
                this.HandleNodeAddedToRepository(args);
            }

            if (args.Action == NotifyCollectionChangedAction.Remove)
            {
                this.HandleNodeRemovedFromRepository(args);
            }
        }
        
        private void InitializeAvailableDevices()
        {
            // The list always starts with a default entry, followed by every current device that
            // has a logic subdevice.
            this.AvailableDevices = new ObservableCollection<DeviceListEntry>
            {
                new DeviceListEntry(Guid.Empty.ToString(), Resources.DeviceTile_Name_DefaultTile)
            };

            foreach (var device in this.allDevices)
            {
                this.AddAvailableDevice(device);
            }

            // Later device additions and removals are mirrored through
            // HandleDeviceCollectionChange.
            this.AddDisposable(this.allDevices.AddCollectionChangeHandler(this.HandleDeviceCollectionChange));

            // Read into the field directly, so no change notification is raised during
            // construction.
            this.associatedDeviceId = this.Model?.DeviceId;
        }

        /// <summary>
        /// Picks the help chapter from the selection. A single node shows its own chapter and
        /// several nodes show the diagram chapter. A connection or no selection shows the
        /// simulation or diagram chapter, depending on whether a simulation runs. Any other
        /// selection type leaves the chapter unchanged.
        /// </summary>
        private void SettHelpChapter()
        {
            // displayes help for node or diagram
            if (this.selectedItem is ILogicNodeViewModel logicNodeViewModel)
            {
                this.HelpChapter = this.IsMultipleSelection ? DiagramHelp : logicNodeViewModel.NodeMetadata.HelpChapter;
            }

            // selected connection
            if (this.selectedItem is ConnectionViewModel)
            {
                this.HelpChapter = this.isSimulationRunning ? SimulationHelp : DiagramHelp;
            }

            // no selection
            if (this.selectedItem == this || this.selectedItem == null)
            {
                this.HelpChapter = this.isSimulationRunning ? SimulationHelp : DiagramHelp;
            }
        }

        private void LoadDiagram()
        {
            // Nodes are loaded before connections so that connections can find their endpoints.
            // The diagram is only published through the setter once it is complete.
            var dgr = new Diagram();
            this.LoadDiagramNodes(dgr);
            this.LoadDiagramConnections(dgr);

            this.Diagram = dgr;
        }

        private void LoadDiagramConnections(IDiagramModel dgr)
        {
            // there are three ways of selecting
            // 1. persistance
            // 2. navigation with no parameters
            // 3. navigate to a node via navigation
            var selectedIds = string.IsNullOrEmpty(this.navigationNodeId) && string.IsNullOrEmpty(this.navigationConnectionId)
                                  ? this.viewSettingsRepository.Get<string[]>("LogicPage", this.model.Id.Id, "SelectedItems") ?? new string[0]
                                  : string.IsNullOrEmpty(this.navigationConnectionId) ? new string[0] : new[] { this.navigationConnectionId };
            // Selection source: the persisted ids when navigation named neither a node nor a
            // connection, only the named connection when one was given, and none when only a node
            // was named. The id is cleared so that a later reload uses the persisted selection.
            this.navigationConnectionId = null;


            // Connections are built from the repository collection. Failures are reported through
            // the notifier.
            LogicConnectionBuilder.CreateConnections(dgr, this.repositoryConnectionCollection, this.asyncResultNotifier);
            foreach (var connection in dgr.Connections.OfType<ConnectionViewModel>())
            {
                this.AddDisposable(connection.AddPropertyChangeHandler(this.HandleConnectionPropertyChange));
                connection.IsSelected = selectedIds.Contains(connection.Model.Id.Id);
            }

            // With exactly one id, the matching connection becomes SelectedItem. This runs after
            // LoadDiagramNodes, so a selected connection replaces a node selection.
            if (selectedIds.Length == 1)
            {
                var selectedGuid = selectedIds.FirstOrDefault();
                this.SelectedItem = dgr.Connections.OfType<ConnectionViewModel>().FirstOrDefault(x => x.Model.Id.Id == selectedGuid) ?? this.SelectedItem;
            }
        }

        private void LoadDiagramNodeTypeNames(IDiagramModel dgr)
        {
            foreach (var node in dgr.Nodes.OfType<ILogicNodeViewModel>())
            {
                // Metadata is matched by full type name and package version. Nodes whose type and
                // version are not in the library keep their current metadata.
                var mdm = this.library.LogicNodes.FirstOrDefault(x => x != null && x.Type == node.Model.FullTypeName && x.NodePackage.Version == node.Model.Version);
                if (mdm != null)
                {
                    node.NodeMetadata = this.nodeMetadataViewModelFactory(mdm);
                }
            }
        }

        private void PersistSelection()
        {
            if (this.diagram != null)
            {
                // Ids of selected nodes and connections go into one per-page list.
                // LoadDiagramNodes and LoadDiagramConnections each pick out their own ids from it.
                var selectedIds = this.diagram.Nodes.OfType<ILogicNodeViewModel>().Where(x => x.IsSelected).Select(x => x.Model.Id.Id)
                                      .Concat(this.diagram.Connections.OfType<ConnectionViewModel>().Where(x => x.IsSelected).Select(x => x.Model.Id.Id)).ToArray();
                this.viewSettingsRepository.Set("LogicPage", this.model.Id.Id, "SelectedItems", selectedIds);
            }
        }

        private void LoadDiagramNodes(IDiagramModel dgr)
        {
            var converterList = new Dictionary<string, List<ILogicNodeViewModel>>();
            var failedNodes = new List<string>();

            // Same three selection sources as for connections, except that only a named node is
            // used when navigation gave one.
            var selectedIds = string.IsNullOrEmpty(this.navigationNodeId) && string.IsNullOrEmpty(this.navigationConnectionId)
                                  ? this.viewSettingsRepository.Get<string[]>("LogicPage", this.model.Id.Id, "SelectedItems") ?? new string[0]
                                  : string.IsNullOrEmpty(this.navigationNodeId) ? new string[0] : new[] { this.navigationNodeId };
            var selection = selectedIds.ToDictionary(x => x, x => x);
            // Cleared so that later reloads, such as after a simulation, use the persisted
            // selection.
            this.navigationNodeId = null;
            foreach (var nodeModel in this.repositoryNodeCollection)
            {
                // Null entries in the repository collection are skipped.
                if (nodeModel is null) continue;

                try
                {
                    var nodeViewModel = LogicNodeViewModelFactory.Create(dgr, nodeModel, this.logicApplicationEntryPoint, true);
                    nodeViewModel.Diagram = this;

                    // Converters get view models too, but they are kept aside by parent id and
                    // attached to their ports by LoadDiagramConverter.
                    if (nodeModel.IsConverter)
                    {
                        if (!converterList.TryGetValue(nodeModel.ParentNode, out var list))
                        {
                            list = new List<ILogicNodeViewModel>();
                            converterList.Add(nodeModel.ParentNode, list);
                        }

                        list.Add(nodeViewModel);
                    }

                    nodeViewModel.Diagram = this;
                    nodeViewModel.IsSelected = selection.ContainsKey(nodeModel.Id.Id);
                    this.AttachNodeEventListeners(nodeViewModel);

                    // Each node's type and version is set as a manual version filter in the
                    // library bar.
                    this.LibraryViewModel.SetManualVersionFilter(nodeModel.FullTypeName, nodeModel.Version);
                    nodeViewModel.Model.IsRepositoryModified = false;
                }
                // this shouldnt happen as converter filter is applied. However if the addon uninstalled, we wont be able to load its converters
                catch (LogicNodeException e)
                {
                    Log.Error($"Could not create Converter '{nodeModel.Name}' of type '{nodeModel.FullTypeName}'", e);
                    failedNodes.Add($"Could not create Logic node '{nodeModel.Name}' of type '{nodeModel.FullTypeName}'");
                    throw;
                }
            }

            // show errors
            if (failedNodes.Any())
            {
                this.asyncResultNotifier.Notify(string.Join(Environment.NewLine, failedNodes), InfoMessageEventLevel.Error);
                return;
            }

            LoadDiagramConverter(dgr, converterList);

            // Example: two persisted ids make a multiple selection and leave SelectedItem alone.
            // With one id, that node becomes SelectedItem. With none, the lookup finds nothing and
            // SelectedItem stays the page.
            this.IsMultipleSelection = selection.Count > 1;
            if(!this.isMultiSelection)
            {
                var selectedGuid = selection.FirstOrDefault().Value;
                this.SelectedItem = dgr.Nodes.OfType<ILogicNodeViewModel>().FirstOrDefault(x => x.Model.Id.Id == selectedGuid) ?? this.SelectedItem;
            }

            // Metadata assignment waits until the library controller has finished loading.
            this.LibraryViewModel.ExecuteWhenControllerIsDone((() =>
            {
                this.LoadDiagramNodeTypeNames(dgr);
            }));
        }

        private void LoadRepository()
        {
            // Depends on the collection URIs that OnLoad sets before calling this method.
            this.repositoryNodeCollection = this.repository.GetCollection<INodeModel>(this.logicApplicationEntryPoint.NodesCollectionUri);
            this.repositoryConnectionCollection = this.repository.GetCollection<ConnectionModel>(this.logicApplicationEntryPoint.ConnectionCollectionUri);

            // Both subscriptions are tied to this view model's lifetime; Dispose also removes them
            // explicitly.
            this.AddDisposable(
                this.repositoryNodeCollection.AddCollectionChangeHandler(this.HandleRepositoryNodesCollectionChange),
                this.repositoryConnectionCollection.AddCollectionChangeHandler(this.HandleRepositoryConnectionCollectionChange));
        }

        private void LoadUserSettings()
        {
            // Global defaults: grid lines, snapping and node updates on, and the first library tab
            // selected.
            this.IsGridLinesEnabled = this.viewSettingsRepository.Get("LogicPage", "global", "GridLinesEnabled", true);
            this.IsSnappingEnabled = this.viewSettingsRepository.Get("LogicPage", "global", "SnappingEnabled", true);
            this.ShowNodeUpdates = this.viewSettingsRepository.Get("LogicPage", "global", "ShowNodeUpdates", true);

            if (this.libraryViewModel != null)
            {
                this.LibraryViewModel.SelectedTabIndex = this.viewSettingsRepository.Get("LogicPage", "global", "SelectedLibraryTab", 0);
            }
        }

        private void ExecuteAutoRoute()
        {
            // Grid layout over the whole diagram with 100 units horizontal and 50 units vertical
            // spacing. The result is saved with the page name as localization argument.
            var gridLayout = new GridLayoutAlgorithm
            {
                Info = new FlowDiagramLayoutAlgorithmInfo(), 
                HorizontalOffset = 100, 
                VerticalOffset = 50
            };

            try
            {
                // When the layout throws InvalidOperationException, the exception is swallowed and
                // nothing is saved.
                gridLayout.Run(this.Diagram);
                this.SaveChanges("AutoRouted", new LocalizationElement(this.Name, false));
            }
            catch (InvalidOperationException)
            {
                // There is no way to detect valid routes Mindscape routes connections respecting the exclude path property
            }
        }

        private void OnLoad()
        {
            // The URIs are derived from the page URI. They must be set before LoadRepository and
            // before any new node or connection is created.
            this.logicApplicationEntryPoint.NodesCollectionUri = IdObject.GetChildCollectionUri(this.Id.UriString, QualifiedName.LogicNodes);
            this.logicApplicationEntryPoint.ConnectionCollectionUri = IdObject.GetChildCollectionUri(this.Id.UriString, QualifiedName.LogicConnections);

            this.AddDisposable(this.model.AddPropertyChangeHandler(this.HandleModelChanges));

            if (this.model != null && this.libraryViewModel != null)
            {
                // The library tab handler is only registered when both the model and the library
                // view model exist.
                this.AddDisposable(this.LibraryViewModel.AddPropertyChangeHandler(this.HandleLibraryTabChanges, () => this.LibraryViewModel.SelectedTabIndex));
            }

            // Order matters: the repository collections are loaded before the diagram that reads
            // them, and type inference runs once the diagram exists.
            this.LoadRepository();
            this.LoadDiagram();
            this.RecalculateTypeInferenceIfNeeded();
            this.RaisePropertyChanged(() => this.Diagram, this.RaisePropertyChanged);
            this.RaisePropertyChanged(() => this.Viewport, this.RaisePropertyChanged);
            this.RaisePropertyChanged(() => this.Zoom, this.RaisePropertyChanged);

            // Marks this page as the current logic page. Unload clears the marker again.
            this.viewSettingsRepository.Set("CurrentLogicPage", this.model.Id.Id);
            // Set through the field, so loading does not mark the page dirty.
            this.isActive = this.model.IsActive;

            this.LoadUserSettings();

            // Persists anything that loading changed, such as recalculated type inference.
            this.SaveChangesWithoutUndo();
        }

        // occurs for legacy loading
        // children that need recalculation but do not have it saved in logic page will have NeedsRecalculationOfTypeInference true set
        private void RecalculateTypeInferenceIfNeeded()
        {
            // Nodes that the model flags as needing it are copied to an array before
            // recalculation, so the recalculation works on a fixed set.
            var nodes = this.Diagram.Nodes.OfType<ILogicNodeViewModel>();

            // recalculate if needed
            nodes.Where(x => x.Model.NeedsRecalculationOfTypeInference).ToArray()
                .ForEach(TypeInferenceHelper.RecalculateTypeInferenceForNode);
        }

        private void HandleLibraryTabChanges(object sender, PropertyChangedEventArgs e)
        {
            // The tab index is saved globally, not per page.
            this.viewSettingsRepository.Set("LogicPage", "global", "SelectedLibraryTab", this.LibraryViewModel.SelectedTabIndex);
        }

        private void RefreshDiagram()
        {
            // Discards every node and connection view model and rebuilds them from the repository
            // collections.
            this.UnloadDiagram();
            this.LoadDiagram();
        }

        private void RemoveDiagramListener()
        {
            // Each node of the current diagram is passed to RemoveNodeEventListeners before the
            // diagram is replaced.
            if (this.diagram != null)
            {
                foreach (var node in this.diagram.Nodes.OfType<ILogicNodeViewModel>())
                {
                    this.RemoveNodeEventListeners(node);
                }
            }
        }

        private void RemoveNodeEventListeners(ILogicNodeViewModel node)
        {
            // Needs no implementation so far
        }

        private void RemoveUnusedConnections()
        {
            if (this.diagram == null)
            {
                return;
            }

            // Connections whose model is marked deleted are removed from the diagram. ToList takes
            // a snapshot so the collection can change inside the loop.
            foreach (var connection in this.diagram.Connections.OfType<ConnectionViewModel>().Where(c => c.Model?.IsDeleted == true).ToList())
            {
                this.diagram.Connections.Remove(connection);
            }
        }

        private void SaveChanges(string messageKey, params LocalizationElement[] localizationElements)
        {
            // Nothing is saved while a simulation runs, so simulated values never reach the
            // repository this way.
            if (this.IsSimulationRunning)
            {
                return;
            }

            // Dirty nodes, converters and connections are written before the page model, and
            // everything is then committed in one save.
            this.WriteDirtyNodes();
            this.WriteDirtyConnections();

            if (this.IsDirty)
            {
                this.repository.Update(this.model);
                this.IsDirty = false;
            }

            // The whole save is recorded under the given message key and localization arguments.
            this.repository?.SaveChanges(messageKey, localizationElements);
            // Reset so that the next edit starts a new action name.
            this.lastPerformedAction = DiagramAction.None;
        }

        // Set the first action, do not override it
        private void SetLastAction(DiagramAction action)
        {
            // Only the first action since the last save is kept.
            if (this.lastPerformedAction == DiagramAction.None)
            {
                this.lastPerformedAction = action;
            }
        }

        private void StartSimulation()
        {
            // Pending edits are saved and the selection persisted before validation. The
            // simulation and the rebuild after it both work from the repository state.
            this.SaveChanges();
            this.PersistSelection();

            // The page model is validated as a whole. The validation result provides the graphs
            // passed to the simulation.
            var validationResult = this.validator.ValidatePage(this.model);

            if (validationResult.Valid)
            {
                // setting default help topic of simulation
                this.HelpChapter = this.SelectedItem is ILogicNodeViewModel logicNodeViewModel ? logicNodeViewModel.NodeMetadata.HelpChapter : SimulationHelp;

                // A running simulation blocks the collection handlers and the saves, and undo/redo
                // in the shell stays off until it stops.
                this.IsSimulationRunning = true;
                this.shellService.IsUndoRedoEnabled = false;

                this.simulationViewModel.StartSimulation(new List<LogicPageModel> { this.model }, validationResult.Graphs);
            }
            else
            {
                // An invalid page does not start. The error count is shown, and the validator's
                // messages are handed to the validation service.
                this.asyncResultNotifier.Notify(string.Format(CultureInfo.CurrentUICulture, Resources.SimulationNotStartedDueToErrors, validationResult.ErrorCount), InfoMessageEventLevel.Error);
                this.validationService.SetMessages(this.validator.Messages.ToArray());
            }
        }

        private void StopSimulation()
        {
            // setting default help topic of editor
            this.HelpChapter = DiagramHelp;

            // The simulation is stopped before the diagram is rebuilt.
            this.simulationViewModel.StopSimulation();

            // The rebuild happens while the running flag is still set, so the collection changes
            // it raises are ignored by the handlers and nothing is written to the repository.
            this.RefreshDiagram();

            // Clearing the flag only now gives the rebuilt nodes the normal selection mode and
            // lets them accept updates again.
            this.IsSimulationRunning = false;
            this.shellService.IsUndoRedoEnabled = true;
        }

        private void Unload()
        {
            // A running simulation is stopped before the editor unloads.
            if (this.SimulationViewModel != null && this.IsSimulationRunning)
            {
                this.SimulationViewModel.StopSimulation();
            }

            // Re-enable undo/redo functionality
            this.shellService.IsUndoRedoEnabled = true;

            // Node listeners are released before the final save.
            this.RemoveDiagramListener();

            // If the project is not open anymore at this point, 
            // we are already in the shutdown or application is restarted.
            // We do not want any changes that might happen on last view unload to be saved.
            if (this.currentProjectProvider.IsProjectOpen())
            {
                // Connections whose model is deleted are removed before the final save.
                this.RemoveUnusedConnections();
                this.SaveChanges("DiagramElementsChanged");
            }

            // Clears the current-page marker that OnLoad set.
            this.viewSettingsRepository.Set<string>("CurrentLogicPage", null);
        }

        private void UnloadDiagram()
        {
            System.Diagnostics.Trace.WriteLine("Unloading");
            var oldModel = this.diagram;

            // Diagram is set to null first, which detaches it from this view model and from the
            // simulation view model before its items are disposed.
            this.Diagram = null;

            if (oldModel != null)
            {
                foreach (var connection in oldModel.Connections.OfType<ConnectionViewModel>())
                {
                    connection.Dispose();
                }

                foreach (var node in oldModel.Nodes.OfType<ILogicNodeViewModel>())
                {
                    this.RemoveNodeEventListeners(node);
                    node.Dispose();
                }

                // The old diagram is emptied after every connection and node has been disposed.
                oldModel.Connections.Clear();
                oldModel.Nodes.Clear();
            }
        }

        private void ViewportChanged(Rect? rect)
        {
            // A null viewport is ignored. Otherwise the visible area is stored per page, and the
            // Viewport property reads it back.
            if (!rect.HasValue)
            {
                return;
            }

            this.viewSettingsRepository.Set("LogicPage", this.model.Id.Id, "Viewport", rect);
        }

        private void WriteDirtyConnections()
        {
            // Nothing is written without a diagram or once the page model is deleted.
            if (this.diagram == null || this.model.IsDeleted)
            {
                return;
            }

            foreach (var connection in this.Diagram.Connections.OfType<ConnectionViewModel>().Where(x => x.IsDirty))
            {
                // The view model's state is copied into the model before the update, and the dirty
                // flag is cleared afterwards.
                connection.SyncWithModel(true);

                this.repository.Update(connection.Model);
                connection.IsDirty = false;
            }
        }

        private void WriteDirtyNodes()
        {
            // Same guard as for connections.
            if (this.diagram == null || this.model.IsDeleted)
            {
                return;
            }

            foreach (var node in this.Diagram.Nodes.OfType<ILogicNodeViewModel>())
            {
                if (node.IsDirty)
                {
                    this.repository.Update(node.Model);
                    node.IsDirty = false;
                }

                // Dirty converters on every output are written too, even when the owning node
                // itself is clean.
                foreach (var converter in node.NodeOutputs.Cast<ILogicPortViewModel>().SelectMany(p => p.ConverterList.Where(x => x.IsDirty)))
                {
                    this.repository.Update(converter.Model);
                    converter.IsDirty = false;
                }
            }
        }

        private void HandleApplicationExit(object sender, ExitEventArgs e)
        {
            // The footprint is only recalculated while a project is open at exit.
            if (this.currentProjectProvider.IsProjectOpen())
            {
                this.deviceConstraintsController.CalculateAndSaveMemoryFootprintForDevice(this.model.DeviceId);
            }
        }

        private void HandleSettingsModelDeactivation(object sender, PropertyChangedEventArgs e)
        {
            // The handler is also raised when IsActive becomes true, but it only reacts to the
            // deactivation.
            if (!this.settingsModel.IsActive)
            {
                this.navigationService.NavigateToProjectStartPage();
            }
        }

        private void HandleNodePropertyChanges(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            var node = sender as ILogicNodeViewModel;
            // Property names are compared upper-case with the invariant culture. Example: a
            // "Bounds" change on a dirty node after a parameter edit keeps NodeParameterChanged;
            // otherwise the move becomes LogicNodeMoved.
            switch (propertyChangedEventArgs.PropertyName.ToUpperInvariant())
            {
                case "PROPERTY":
                    this.lastPerformedAction = DiagramAction.NodeParameterChanged;
                    break;

                case "DATAPOINT":
                    this.lastPerformedAction = DiagramAction.DataPointChanged;
                    break;

                case "PORTS":
                    // A change of ports can leave connections whose model is deleted, and those
                    // are removed from the diagram.
                    this.RemoveUnusedConnections();
                    break;

                case "BOUNDS":
                    if (node.IsDirty && this.lastPerformedAction != DiagramAction.NodeParameterChanged)
                    {
                        this.lastPerformedAction = DiagramAction.LogicNodeMoved;
                    }

                    break;
            }
        }

        private void OnRefreshSelection()
        {
            // Raised by SelectNewDataPointNodes after it changes the selection flags.
            this.RefreshSelection?.Invoke(this, EventArgs.Empty);
        }

        private bool CanSaveRunsOn(object obj)
        {
            // Needs a non-empty device id that differs from the current one. Example: with the
            // page on device "A", "A" is refused and "B" is accepted; with no device assigned, any
            // non-empty id is accepted.
            return !string.IsNullOrEmpty(obj as string) && this.AssociatedDeviceId?.Equals(obj) != true;
        }

        private void SaveRunsOn(object obj)
        {
            // Passes this page and the chosen device id to the page management controller, with
            // null as the third argument.
            this.pageManagementController.RunsOn(new[] { this.Model }, (string) obj, null);
        }
    }
}
