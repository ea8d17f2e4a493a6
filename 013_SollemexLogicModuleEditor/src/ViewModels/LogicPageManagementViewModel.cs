/*
 * Presents device tiles with the logic pages grouped under them, keeps one shared selection, and
 * passes user actions (create, copy, paste, delete, rename, drag-and-drop, activate) to the
 * page-management controller. The constructor loads page and device models from the repository
 * service, wraps the pages in view models, and builds a tile view model per device, adding the
 * empty-Guid device first. It then subscribes to collection, property and project-closing changes.
 * Selection flows both ways: page IsSelected observers push pages into SelectedItems, and each
 * SelectedItems change refreshes NameProp, Selection, FirstSelection and command states. Renaming
 * has two steps: setting NameProp marks the view model dirty and snapshots the selection, and
 * OnRenameLastChangedSelectedElementsCommand commits the pending name through the controller.
 * Leaving the view saves selected ids and scroll position to the view settings repository, and
 * arriving restores them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using ClosingProjectEvent = Selsatia.Sollemex.Core.Contracts.Projects.ClosingProjectEvent;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types.DragDrop;
using Sollemex.LogicModule.Editor.Controller;
using Sollemex.LogicModule.Editor.Factorys;
using Sollemex.LogicModule.Editor.Models;
using Sollemex.LogicModule.Editor.Properties;
using Sollemex.LogicModule.Editor.UiElements.Validation;
using Sollemex.LogicModule.Editor.Utility;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;

namespace Sollemex.LogicModule.Editor.ViewModels
{
    using System.Collections.ObjectModel;
    using System.Linq.Expressions;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Threading;

    public partial class LogicPageManagementViewModel : ViewModelBase, IDataErrorInfo, ILogicPageManagementViewModel, INavigationAware, ITileContainerViewModel, IDropTarget, INotifyPropertyChanged
    {
        /// <summary>
        /// Clipboard key used to write pages in CopySelectedPages and to read them in
        /// HasDataInClipboard, CanPasteLogicPagesWithData and PasteLogicPages; all of them must use
        /// the same key or pasting finds nothing.
        /// </summary>
        public const string ClipboardFormatString = "LogicPageURIs";
        private const string TransSourceType = "LogicPageViewModel";
        private readonly IObservableCollection<DeviceTileModel> deviceTileModels;
        private readonly IObservableCollection<LogicPageModel> logicPages;
        private readonly IActionMessage actionMessage;
        private readonly IDeviceConstraintsController deviceConstraintsController;
        private readonly ILogicEditorValidator logicEditorValidator;
        private readonly IClipboard clipboard;
        private readonly Func<DeviceTileModel, IDeviceTileViewModel> deviceTileViewModelFactory;
        private readonly IEventAggregator eventAggregator;
        private readonly ILogicApplicationEntryPoint logicApplicationEntryPoint;
        private readonly ILogicPageManagementController logicPageManagementController;
        /// <summary>
        /// View models built over logicPages by the collection factory; every device tile gets this
        /// same collection as its LogicPages.
        /// </summary>
        private readonly IObservableCollection<ILogicPageViewModel> logicPagesView;
        private readonly INavigationService navigationService;
        private readonly ILogicPageTagController pageTagController;
        /// <summary>
        /// Wraps tileList; its default collection view is made live-sorted by SmartIndex in the
        /// constructor.
        /// </summary>
        private readonly GhostPreviewCollection previewEnabledTilesCollection;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly ILogicEditorRepositoryService repositoryService;
        /// <summary>
        /// The shared selection, either passed into the constructor or created there;
        /// AllSelectedItems mirrors it.
        /// </summary>
        private readonly ObservableCollection<ITreeItem> selectedItems;
        private readonly IApplicationSettingsModel settingsModel;
        private readonly ObservableCollection<string> tags;
        private readonly SelsatiaObservableCollection<IDeviceTileViewModel> tileList;
        private readonly IViewSettingsRepository viewSettingsRepository;
        private readonly ILogicPageFactory pageFactory;
        private readonly Func<IDialogBase> messageDialogCreator;
        private readonly IUpdateController updateController;
        private readonly ICurrentProjectProvider projectProvider;
        /// <summary>
        /// Token of the ClosingProjectEvent subscription, released in Dispose.
        /// </summary>
        private readonly SubscriptionToken closingProjectEventToken;
        private readonly IExpertModeService expertModeService;
        /// <summary>
        /// Snapshot of the selection taken when IsDirty turns true and set to null when it turns
        /// false; a pending rename applies to these items, and the indexer validates them.
        /// </summary>
        private List<ITreeItem> currentSelectedItems;
        private string filter;
        private IStructureItem focus;
        /// <summary>
        /// True from the first NameProp edit until OnRenameLastChangedSelectedElementsCommand
        /// commits or drops the pending name.
        /// </summary>
        private bool isDirty;
        private bool isPropertyFocused;
        private bool isPropertyReadOnly;
        private double scrollPosition;
        private bool selectAddedObjects;
        private object selection;
        private bool showSelectionHint;
        private IEnumerable<string> suggestions;
        /// <summary>
        /// Pending or last shown name; NameProp returns it while dirty, and the rename commit
        /// passes it to the controller.
        /// </summary>
        private string tempName;

        public LogicPageManagementViewModel(
            ILogicPageViewModelCollectionFactory viewModelCollectionFactory,
            ILogicApplicationEntryPoint logicApplicationEntryPoint,
            IViewSettingsRepository viewSettingsRepository,
            IClipboard clipboard,
            IRepositoryFactory repositoryFactory,
            ILogicPageManagementController logicPageManagementController,
            IApplicationSettingsRepository<IApplicationSettingsModel> settingsModelProvider,
            INavigationService navigationService,
            IEventAggregator eventAggregator,
            IActionMessage actionMessage,
            ILogicEditorRepositoryService repositoryService,
            Func<DeviceTileModel, IDeviceTileViewModel> deviceTileViewModelFactory,
            ILogicEditorValidator logicEditorValidator,
            IDeviceConstraintsController deviceConstraintsController,
            ObservableCollection<ITreeItem> selectedItems,
            ILogicPageFactory pageFactory,
            Func<IDialogBase> messageDialogCreator,
            IUpdateController updateController,
            ICurrentProjectProvider projectProvider,
            IExpertModeService expertModeService
        )
        {
            this.expertModeService = expertModeService;
            // Six dependencies are guarded here; selectedItems is the only other argument given a
            // fallback, further down.
            if (viewModelCollectionFactory == null)
            {
                throw new ArgumentNullException(nameof(viewModelCollectionFactory));
            }

            if (viewSettingsRepository == null)
            {
                throw new ArgumentNullException(nameof(viewSettingsRepository));
            }

            if (repositoryFactory == null)
            {
                throw new ArgumentNullException(nameof(repositoryFactory));
            }

            if (logicApplicationEntryPoint == null)
            {
                throw new ArgumentNullException(nameof(logicApplicationEntryPoint));
            }

            if (settingsModelProvider == null)
            {
                throw new ArgumentNullException(nameof(settingsModelProvider));
            }

            if (repositoryService == null)
            {
                throw new ArgumentNullException(nameof(repositoryService));
            }

            this.viewSettingsRepository = viewSettingsRepository;
            this.clipboard = clipboard;
            this.repositoryFactory = repositoryFactory;
            this.logicPageManagementController = logicPageManagementController;
            this.navigationService = navigationService;
            this.eventAggregator = eventAggregator;
            this.actionMessage = actionMessage;
            this.repositoryService = repositoryService;
            this.deviceTileViewModelFactory = deviceTileViewModelFactory;
            this.deviceConstraintsController = deviceConstraintsController;
            this.logicEditorValidator = logicEditorValidator;

            this.logicApplicationEntryPoint = logicApplicationEntryPoint;
            // The tag controller comes from the entry point instead of being injected; Dispose
            // unloads its tag cloud.
            this.pageTagController = this.logicApplicationEntryPoint.PageTagController;

            this.logicPages = repositoryService.RetrieveLogicPageModels();
            // The view-model collection must exist before ObserveNodesVersion and the collection
            // handlers below, which both read it.
            this.logicPagesView = viewModelCollectionFactory.Create(this.logicPages);

            // defaulting if they are not given (meaning they are null).
            // this basically ensures that they are going to be not null not throw an exception.
            this.tileList = new SelsatiaObservableCollection<IDeviceTileViewModel>();
            // Without an injected collection, the selection is local to this view model.
            this.selectedItems = selectedItems ?? new ObservableCollection<ITreeItem>();

            this.AddTagCommand = new DelegateCommand<string>(this.AddTag);
            this.GhostCommand = new DelegateCommand<string>(this.OnGhost);
            // Executing this command does nothing; renaming works through NameProp and
            // RenameLastChangedSelectedElementsCommand.
            this.RenameCommand = new RelayCommand(ignore => { }, false);
            this.RenameLastChangedSelectedElementsCommand = new DelegateCommand(this.OnRenameLastChangedSelectedElementsCommand);
            // Pastes without keeping data points; CanExecute depends on the clipboard and the
            // selection field, so RaiseCanExecuteChanged is called after copying and after every
            // selection change.
            this.PasteLogicPagesWithoutDataCommand = new DelegateCommand<ITreeItem>(
                invokedOn => this.PasteLogicPages(false, invokedOn),
                invokedOn => this.CanPasteLogicPages());
            this.ToggleIsActiveCommand = new DelegateCommand<bool?>(this.ToggleIsActiveOnSelectedItemsCommand);
            // Enabled only while the update controller reports an update; ObserveNodesVersion
            // re-raises CanExecuteChanged when a node version changes.
            this.UpdateLogicNodes = new RelayCommand(_ => this.OnUpdateLogicNodes(), _ => updateController.IsUpdateAvailable(), false);

            this.ObserveNodesVersion();

            this.settingsModel = settingsModelProvider.Get();
            this.suggestions = new List<string>();
            this.tags = new ObservableCollection<string>();

            // Observed for added and removed devices; AddDevices retrieves the models again on its
            // own to build the initial tiles.
            this.deviceTileModels = this.repositoryService.RetrieveDeviceTileModels();

            // When the project closes, OnNavigatedFrom(null) is dispatched so the selection and
            // scroll position are saved and subscriptions released even without a navigation.
            this.closingProjectEventToken = this.eventAggregator.GetEvent<ClosingProjectEvent>().Subscribe(
                _ => Dispatch.Action(() => this.OnNavigatedFrom(null), DispatcherPriority.Normal, true));


            // Adding or removing a tag filters every tile again.
            this.tags.AddCollectionChangeHandler((s, e) => this.ApplyFilter());
            this.logicPagesView.AddCollectionChangeHandler((s, e) => this.HandleLogicPageCollectionChanges(e));

            this.deviceTileModels.AddCollectionChangeHandler((s, e) => this.HandleDeviceTilesCollectionChanged(e));

            this.selectedItems.AddCollectionChangeHandler((s, e) => this.HandleSelectedTreeItemsCollectionChanged(e));

            // When the settings model's IsActive turns false, the view navigates back to the
            // project start page.
            this.settingsModel.AddPropertyChangeHandler(
                (s, e) => this.HandleHanleSettingsModelIsActivechanged(),
                () => this.settingsModel.IsActive);

            // Follows BulkChange: while it is true, ApplyFilter is skipped and SelectAddedObjects
            // is set; when it ends, the selection is synced again.
            this.logicPageManagementController.AddPropertyChangeHandler(
                (s, e) => this.HandleBulkChange(),
                () => this.logicPageManagementController.BulkChange);

            // observe for changes of page addition, removal, change of device
            this.logicPagesView.Foreach(this.ObserverLogicPage);

            this.pageTagController.LoadTagCloud(this.logicPages);

            // Builds tileList; this must run before GhostPreviewCollection wraps it below.
            this.AddDevices();

            // Sets Manager and LogicPages again on every tile; AddDevice already assigns the same
            // values.
            foreach (var device in this.tileList)
            {
                device.Manager = this;
                device.LogicPages = this.logicPagesView;
            }

            // Live sorting reorders the tiles through SmartIndexComparer whenever a tile's
            // SmartIndex changes, so a move only needs a new index and not a rebuilt list.
            this.previewEnabledTilesCollection = new GhostPreviewCollection(this.tileList);

            var viewSource = (ListCollectionView)CollectionViewSource.GetDefaultView(this.previewEnabledTilesCollection);
            viewSource.CustomSort = new SmartIndexComparer();
            viewSource.LiveSortingProperties.Add(nameof(IPositionable.SmartIndex));
            viewSource.IsLiveSorting = true;
            this.pageFactory = pageFactory;
            this.messageDialogCreator = messageDialogCreator;
            this.updateController = updateController;
            this.projectProvider = projectProvider;

            // A CollectionSynchronizer held in WeakEventListenerCollection copies every change of
            // SelectedItems into AllSelectedItems.
            this.AllSelectedItems = new ObservableCollection<object>();
            this.WeakEventListenerCollection.Add(
                new CollectionSynchronizer<object>(
                    this.SelectedItems,
                    this.AllSelectedItems,
                    new WeakCollectionChangeEventManagerProvider()));

            // A change of the tag cloud raises PropertyChanged with an empty name, which WPF
            // treats as all properties changed, so AvailableTags and AvailableTagsWithCount are
            // read again.
            PropertyObserverFactory.CreateStatic(
                    pageTagController,
                    () => pageTagController.TagCloud,
                    _ => this.RaisePropertyChanged(string.Empty),
                    false)
                .Register(this);
        }

        /// <summary>
        /// Localized header texts read from resources on each access.
        /// </summary>
        public static string TripleSizeHeaderText => Resources.TripleSizeString;

        public static string StandardSizeHeaderText => Resources.StandardSizeString;

        public static string PasteHeaderText => Resources.PasteHeaderText;

        public static string PasteWithoutDataHeaderText => Resources.PasteWithoutDataHeaderText;

        public static string DoubleSizeHeaderText => Resources.DoubleSizeString;

        public static string LogicNodeUpdateHintText => Resources.LogicNodeUpdateHintText;

        /// <summary>EXTENSION: needed for binding of multiselect due to the fact, that the listview can not handle generic collection types </summary>
        /// <remarks>use this instead of the SelectedItems, because the WPF datagrid does not handle generic collections</remarks>
        public ObservableCollection<object> AllSelectedItems { get; }

        /// <summary>
        /// Stored in application settings and saved on every set, so the sidebar state carries over
        /// to the next session.
        /// </summary>
        public bool IsSidebarExpanded
        {
            get
            {
                return Selsatia.Sollemex.Universal.Properties.Settings.Default.LogicpagemanagementSidebarRightExpanded;
            }

            set
            {
                Selsatia.Sollemex.Universal.Properties.Settings.Default.LogicpagemanagementSidebarRightExpanded = value;
                Selsatia.Sollemex.Universal.Properties.Settings.Default.Save();
                this.RaisePropertyChanged(nameof(this.IsSidebarExpanded));
            }
        }

        public ICommand AddTagCommand { get; }

        public ICommand UpdateLogicNodes { get; }

        /// <summary>
        /// Read by CreateNewLogicPageNotification; while true, creating a page shows no
        /// notification.
        /// </summary>
        public bool AllGhostsAreInView { get; set; }

        public IEnumerable<string> AvailableTags
        {
            // Tag names from the tag cloud, or an empty array when no cloud is loaded.
            get { return this.pageTagController.TagCloud?.Select(x => x.Key).ToArray() ?? new string[0]; }
        }

        /// <summary>
        /// Tag names with their counts, ordered by name; null when no cloud is loaded.
        /// </summary>
        public Dictionary<string, int> AvailableTagsWithCount => this.pageTagController.TagCloud?.OrderBy(x => x.Key).ToDictionary(x => x.Key, x => x.Value);

        public string Error { get; set; }

        /// <summary>
        /// Changing the text clears the selection and filters again; a blank or whitespace filter
        /// reaches the tiles as null.
        /// </summary>
        public string Filter
        {
            get { return this.filter; }
            set
            {
                if (this.SetProperty(ref this.filter, value))
                {
                    this.ClearSelection();
                    this.ApplyFilter();
                }
            }
        }

        public ITreeItem FirstSelection => this.SelectedItems.FirstOrDefault();

        public IStructureItem Focus
        {
            get
            {
                return this.focus;
            }

            set
            {
                this.SetProperty(ref this.focus, value);
            }
        }

        public ICommand GhostCommand { get; }

        /// <summary>
        /// True when all selected items share one runtime type: two pages give one distinct type
        /// and true, a page and a tile give two and false, and an empty selection gives zero and
        /// false.
        /// </summary>
        public bool HasObjectWithPropertiesSelected => this.SelectedItems.Select(x => x.GetType().FullName).Distinct().Count() == 1;

        public bool IsPropertyFocused
        {
            get
            {
                return this.isPropertyFocused;
            }

            set
            {
                this.SetProperty(ref this.isPropertyFocused, value);
            }
        }

        public bool IsPropertyReadOnly
        {
            get
            {
                return this.isPropertyReadOnly;
            }

            set
            {
                this.SetProperty(ref this.isPropertyReadOnly, value);
            }
        }

        public bool MultipleItemsSelected => this.selectedItems != null && this.selectedItems.Count > 1;

        /// <summary>
        /// While a rename is pending, the typed name is returned as is. Otherwise it returns the
        /// name the selected items share, or an empty string with the watermark hint on when their
        /// names differ: pages "A" and "A" give "A", while "A" and "B" give "". The getter also
        /// writes tempName and ShowWatermarkHint.
        /// </summary>
        public string NameProp
        {
            get
            {
                this.ShowWatermarkHint = false;

                if (this.IsDirty)
                {
                    return this.tempName;
                }

                // For an empty selection the next branch finds no item and tempName stays empty.
                if (this.selectedItems.Count == 0)
                {
                    this.tempName = string.Empty;
                }

                if (!this.MultipleItemsSelected || this.selectedItems.All(it => it.Name == this.selectedItems.First().Name))
                {
                    this.ShowWatermarkHint = false;
                    var currentItem = this.selectedItems.FirstOrDefault();
                    if (currentItem != null)
                    {
                        this.tempName = currentItem.Name;
                    }
                }
                else
                {
                    this.ShowWatermarkHint = true;
                    this.tempName = string.Empty;
                }

                return this.tempName;
            }

            // Each selected item whose name differs enters edit mode and takes the new name;
            // IsDirty turns true only when at least one item changed, and that first change
            // snapshots the selection.
            set
            {
                this.tempName = value;
                foreach (var item in this.selectedItems.Where(x => x.Name != value))
                {
                    item.BeginEdit();
                    item.Name = value;
                    this.IsDirty = true;
                }
            }
        }

        public DelegateCommand<ITreeItem> PasteLogicPagesWithoutDataCommand { get; }

        public GhostPreviewCollection PreviewEnabledTiles => this.previewEnabledTilesCollection;

        public ICommand RenameLastChangedSelectedElementsCommand { get; }

        public double ScrollPosition
        {
            get
            {
                return this.scrollPosition;
            }

            set
            {
                this.SetProperty(ref this.scrollPosition, value);
            }
        }

        public bool SelectAddedObjects
        {
            get
            {
                return selectAddedObjects;
            }

            private set
            {
                this.SetProperty(ref this.selectAddedObjects, value);
            }
        }

        public ObservableCollection<ITreeItem> SelectedItems => selectedItems;

        /// <summary>
        /// Builds the selection from the type of the first selected item: one page gives that page,
        /// several pages give a SelectedLogicPagesViewModel, one tile gives that tile, and several
        /// tiles give an empty SelectedDeviceTilesViewModel. If the first item is of neither type,
        /// the field from the last call is returned.
        /// </summary>
        public object Selection
        {
            get
            {
                try
                {
                    if (!this.SelectedItems.Any())
                    {
                        return null;
                    }

                    if (this.SelectedItems.First() is ILogicPageViewModel)
                    {
                        if (this.MultipleItemsSelected)
                        {
                            // Only LogicPageViewModel items are passed, so tiles in a mixed
                            // selection are left out.
                            this.selection = new SelectedLogicPagesViewModel(this.SelectedItems.OfType<LogicPageViewModel>(), this.logicPageManagementController);
                        }
                        else
                        {
                            this.selection = this.SelectedItems.OfType<ILogicPageViewModel>().FirstOrDefault();
                        }
                    }

                    if (this.SelectedItems.First() is IDeviceTileViewModel)
                    {
                        if (this.MultipleItemsSelected)
                        {
                            this.selection = new SelectedDeviceTilesViewModel();
                        }
                        else
                        {
                            this.selection = this.SelectedItems.OfType<IDeviceTileViewModel>().FirstOrDefault();
                        }
                    }

                    return this.selection;
                }
                finally
                {
                    // CanPasteLogicPages reads the selection field that this getter has just
                    // updated, so the paste command state is refreshed on every read.
                    this.PasteLogicPagesWithoutDataCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool ShowSelectionHint
        {
            get { return this.showSelectionHint; }
            set { this.SetProperty(ref this.showSelectionHint, value); }
        }

        public bool ShowWatermarkHint { get; private set; }

        /// <summary>
        /// Null values and sequences equal to the current ones are ignored; only a real change
        /// triggers filtering.
        /// </summary>
        public IEnumerable<string> Suggestions
        {
            get { return this.suggestions; }
            set
            {
                if (value == null || this.suggestions == null || value.SequenceEqual(this.suggestions))
                {
                    return;
                }

                this.suggestions = value;
                this.ApplyFilter();
            }
        }

        public ObservableCollection<string> Tags => this.tags;

        public ObservableCollection<IDeviceTileViewModel> TileList => this.tileList;

        public ICommand ToggleIsActiveCommand { get; }

        public ICommand ZoomInCommand => null;

        public RelayCommand RenameCommand { get; }

        /// <summary>
        /// Only an actual change is acted on: turning true copies the current selection into
        /// currentSelectedItems, and turning false drops the copy, so repeated edits keep the first
        /// snapshot.
        /// </summary>
        private bool IsDirty
        {
            get { return this.isDirty; }
            set
            {
                if (!this.SetProperty(ref this.isDirty, value))
                {
                    return;
                }

                this.currentSelectedItems = value ? this.selectedItems.ToList() : null;
            }
        }

        /// <summary>
        /// Validates only NameProp and only while a snapshot exists; it returns the first non-empty
        /// Name error among the snapshot's LogicPageViewModel items. Error keeps the result, and
        /// the rename commit checks it before renaming.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                this.Error = null;

                if (columnName != null && columnName == nameof(this.NameProp) && this.currentSelectedItems != null)
                {
                    foreach (var item in this.currentSelectedItems)
                    {
                        this.Error = (item as LogicPageViewModel)?[nameof(ILogicPageViewModel.Name)];
                        if (!string.IsNullOrEmpty(this.Error))
                        {
                            break;
                        }
                    }
                }

                return this.Error;
            }
        }

        public bool CanCreateNewLogicPage()
        {
            return true;
        }

        public bool CanCopySelectedPages()
        {
            return this.SelectedItems.OfType<LogicPageViewModel>().Any();
        }

        public bool CanDeleteSelectedPages()
        {
            return this.SelectedItems.OfType<LogicPageViewModel>().Any();
        }

        /// <summary>
        /// Accepts a tile drop only for exactly one serialized entity matching a non-playground
        /// tile. The drop is refused when the tile would land next to itself or directly before the
        /// playground tile. A null request falls through to L1Controller.
        /// </summary>
        public DragDropOperations CanDrop(IDragDropOperationArgs operationRequest)
        {
            if (operationRequest != null)
            {
                if (operationRequest.DragItems == null || operationRequest.DragItems.Count() != 1 || !(operationRequest.DragItems.Single() is ISerializedEntity))
                {
                    return DragDropOperations.None;
                }

                var trans = (ISerializedEntity)operationRequest.DragItems.Single();
                var source = this.tileList.FirstOrDefault(x => x.Id.Equals(trans.Id));

                if (source == null || source.IsPlayground)
                {
                    return DragDropOperations.None;
                }
                else

                {
                    var predecessor = operationRequest.Predecessor as IDeviceTileViewModel;
                    var successor = operationRequest.Successor as IDeviceTileViewModel;
                    if (successor?.IsPlayground == true)
                    {
                        return DragDropOperations.None;
                    }
                    else if (predecessor != null && predecessor.Id.Id == source.Id.Id)
                    {
                        return DragDropOperations.None;
                    }
                    else if (successor != null && successor.Id.Id == source.Id.Id)
                    {
                        return DragDropOperations.None;
                    }
                }
            }

            return DragDropOperations.L1Controller;
        }

        /// <summary>
        /// Uses the first dragged id to decide whether the pages come from the current project,
        /// then checks the drop either against this project's pages or against the repository.
        /// </summary>
        public DragDropOperations CanDropLogicPage(IDragDropOperationArgs operationRequest, string targetDeviceId)
        {
            if (operationRequest == null)
            {
                return DragDropOperations.None;
            }

            var pageIdArray = GetPageIdArray(operationRequest);

            if (!pageIdArray.Any())
            {
                return DragDropOperations.None;
            }

            return !this.projectProvider.IsInProject(pageIdArray.First())
                ? this.CanDropPageIntoDifferentProject(pageIdArray)
                : this.CanDropLogicPageIntoSameProject(pageIdArray, operationRequest.Predecessor as LogicPageViewModel, operationRequest.Successor as LogicPageViewModel, targetDeviceId);
        }

        /// <summary>
        /// Uses the selection field, which holds the last value computed by the Selection getter.
        /// </summary>
        public bool CanPasteLogicPages()
        {
            return this.HasDataInClipboard() && this.selection != null;
        }

        /// <summary>
        /// Only pages are copied, as relative URIs; tiles in the selection are skipped, and a
        /// selection without pages puts an empty list on the clipboard. Clipboard COM errors become
        /// an error message, and the paste command is refreshed in both cases.
        /// </summary>
        public void CopySelectedPages()
        {
            var copyContent = new CopyLogicPagesClipboardContainer { PageUris = this.selectedItems.OfType<LogicPageViewModel>().Select(x => new Uri(x.Id.UriString, UriKind.Relative)).ToList() };

            try
            {
                this.clipboard.SetData(ClipboardFormatString, copyContent);
            }
            catch (COMException)
            {
                this.eventAggregator.ShowInfoMessage(Selsatia.Sollemex.Resources.Resources.ClipboardAccessError, InfoMessageEventLevel.Error);
            }

            this.PasteLogicPagesWithoutDataCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Without a selected device or page, selectedDeviceId is the empty Guid, which is the
        /// device id of the tile AddDevices adds first.
        /// </summary>
        public void CreateNewLogicPageCommandHandler()
        {
            bool hasActiveGhost = false;

            // Get selected device as parent / source
            string selectedDeviceId = this.GetSelectedDeviceId();

            //Rename the last selected node, when some click somewhere or press enter on keyboard
            this.OnRenameLastChangedSelectedElementsCommand();
            var existingPageNames = this.logicPagesView.Select(o => o.Name).ToList();
            var sourceDevice = this.tileList.FirstOrDefault(x => x.DeviceId == selectedDeviceId);

            // Remove ghost.
            if (sourceDevice != null)
            {
                // The ghost is removed during creation and put back at the last position
                // afterwards, so it stays behind the new page.
                hasActiveGhost = sourceDevice.Children.HasActiveGhost();
                sourceDevice.Children.RemoveGhost();
            }

            // The parent is the last page in the tile's default view, i.e. in sorted order; it is
            // null when the tile has no pages.
            var parentPage = sourceDevice != null ? CollectionViewSource.GetDefaultView(sourceDevice.Children).OfType<LogicPageViewModel>().LastOrDefault() : null;
            var associatedDevicename = this.tileList.First(x => x.DeviceId == selectedDeviceId).Name;
            // SelectAddedObjects is true only while the factory creates the page.
            this.SelectAddedObjects = true;
            var newModel = this.pageFactory.Create(selectedDeviceId, existingPageNames, parentPage, associatedDevicename);
            this.SelectAddedObjects = false;
            this.IsPropertyFocused = true;

            this.CreateNewLogicPageNotification(sourceDevice, newModel);

            // Re-Add Ghost.
            if (sourceDevice != null && hasActiveGhost)
            {
                sourceDevice.Children.AddGhostAtLastPosition();
            }
        }

        /// <summary>
        /// The pages are copied with ToList so the controller gets a fixed set even if the
        /// selection changes during deletion.
        /// </summary>
        public void DeleteSelectedPages()
        {
            IEnumerable<LogicPageViewModel> pages = this.SelectedItems.OfType<LogicPageViewModel>().ToList();
            if (pages.Any())
            {
                using (MouseCursor.Create())
                {
                    this.logicPageManagementController.Delete(pages);
                }
            }
        }

        [Obsolete("can not find any code which will execute this method")]
        public Task ExecuteDrop(IDragDropOperationArgs operation)
        {
            // Handles a single serialized tile only; the tile gets a SmartIndex between its new
            // neighbours and is saved in its own repository with a change label and the tile name.
            if (operation?.Request == DragDropOperations.L1Controller && operation.DragItems != null && operation.DragItems.Count() == 1 && operation.DragItems.Single() is ISerializedEntity)
            {
                var transferObject = (ISerializedEntity)operation.DragItems.Single();
                var source = this.TileList.FirstOrDefault(x => x.Id.Equals(transferObject.Id));

                if (source != null)
                {
                    var predecessor = operation.Predecessor as IPositionable;
                    var successor = operation.Successor as IPositionable;
                    source.SmartIndex.SetNewIndex(predecessor, successor);

                    using (var repository = this.repositoryFactory.CreateRepository())
                    {
                        repository.Update(source.Model);
                        repository.SaveChanges("SingleDeviceTileMoved", new LocalizationElement(source.Name, false));
                    }
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Routes the drop the same way as CanDropLogicPage: the first page id decides between
        /// same-project reordering and cross-project duplication.
        /// </summary>
        public void ExecuteDropLogicPage(IDragDropOperationArgs operation, string deviceId)
        {
            if (operation == null)
            {
                return;
            }

            var pageIdArray = GetPageIdArray(operation);

            if (!pageIdArray.Any())
            {
                return;
            }

            if (this.projectProvider.IsInProject(pageIdArray.First()))
            {
                this.ExecuteDropIntoSameProject(pageIdArray, operation.Predecessor as ILogicPageViewModel, operation.Successor as ILogicPageViewModel, deviceId);
            }
            else
            {
                this.ExecuteDropIntoDifferentProject(pageIdArray, deviceId);
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Selected ids are saved before the collections are cleared, since clearing empties the
        /// selection; Dispose releases the subscriptions. Also called with null when the project
        /// closes.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            this.SaveSelectedItems();
            this.Dispose();
            (this.logicPagesView as ICollection<ILogicPageViewModel>)?.Clear();
            this.tileList.Clear();
            this.selectedItems.Clear();
            this.viewSettingsRepository.Set<double>("LogicEditor.PageManagement.ScrollPosition", this.scrollPosition);
        }

        /// <summary>
        /// Unloads the tag cloud, ends the project-closing subscription and disposes every tile
        /// before the base cleanup.
        /// </summary>
        public override void Dispose()
        {
            this.pageTagController.UnloadTagCloud();
            this.closingProjectEventToken.Dispose();
            this.tileList.ForEach(me => me.Dispose());
            base.Dispose();
        }

        /// <summary>
        /// Called when [navigated to].
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // If coming from standard navigation the automatic selection by dialog should not happen.
            this.selectedItems.Clear();
            // With a null context both ids are null and only the saved state is used.
            string tileId = (string)navigationContext?.Parameters["ServiceObjectId"];
            string pageId = (string)navigationContext?.Parameters["page"];

            // A deep link selects the tile with tileId or, failing that, the page with pageId,
            // then returns without restoring the saved selection or scroll position.
            if (!string.IsNullOrEmpty(tileId))
            {
                var item = this.TileList.FirstOrDefault(x => x.Id.Id == tileId) as ITreeItem ?? this.logicPagesView.FirstOrDefault(x => x.Id.Id == pageId);

                if (item != null)
                {
                    item.IsSelected = true;

                    this.SyncSelectedItems();
                    return;
                }
            }

            if (this.viewSettingsRepository.Contains("LogicEditor.PageManagement.SelectedItems"))
            {
                // Ids are split on '|', the separator SaveSelectedItems writes; ids with no
                // matching tile or page are skipped.
                var selectedItemIds = this.viewSettingsRepository.Get<string>("LogicEditor.PageManagement.SelectedItems").Split('|');
                var itemsList = selectedItemIds.Select(
                    selectedId => this.TileList.FirstOrDefault(x => x.Id.Id == selectedId) as ITreeItem ?? this.logicPagesView.FirstOrDefault(x => x.Id.Id == selectedId)).ToList();
                foreach (var item in itemsList.Where(x => x != null))
                {
                    item.IsSelected = true;
                }
            }
            else
            {
                // Without saved ids, the first tile is selected.
                var item = this.TileList.FirstOrDefault();
                if (item != null)
                {
                    item.IsSelected = true;
                }
            }

            this.SyncSelectedItems();

            if (this.viewSettingsRepository.Contains("LogicEditor.PageManagement.ScrollPosition"))
            {
                this.ScrollPosition = this.viewSettingsRepository.Get<double>("LogicEditor.PageManagement.ScrollPosition");
            }
        }

        public void PasteLogicPages()
        {
            this.PasteLogicPages(true, this.Selection as ITreeItem);
        }

        /// <summary>
        /// True only when the clipboard holds pages whose first URI starts with the current
        /// project's URI string, compared case-insensitively; clipboard and deserialization errors
        /// give false. Only the first URI is checked.
        /// </summary>
        public bool CanPasteLogicPagesWithData()
        {
            if (!this.HasDataInClipboard())
            {
                return false;
            }

            CopyLogicPagesClipboardContainer copyContent;
            try
            {
                copyContent = this.clipboard.GetData<CopyLogicPagesClipboardContainer>(ClipboardFormatString);
            }
            catch (COMException)
            {
                return false;
            }
            catch (SerializationException)
            {
                return false;
            }

            var pageUris = copyContent?.PageUris;

            if (pageUris == null || !pageUris.Any())
            {
                return false;
            }

            var firstPageUri = pageUris.First().ToString();
            var projectUri = this.logicApplicationEntryPoint.ProjectId.UriString;
            return firstPageUri.StartsWith(projectUri, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Collects the ids of all ISerializedEntity drag items and ignores the rest; it returns an
        /// empty array when DragItems is null or has none.
        /// </summary>
        private static IIdObject[] GetPageIdArray(IDragDropOperationArgs operationRequest)
        {
            var icb = new IIdObject[0];
            if (operationRequest.DragItems != null)
            {
                var multipleSerializedEntities = operationRequest.DragItems.OfType<ISerializedEntity>().ToArray();
                if (multipleSerializedEntities.Any())
                {
                    icb = multipleSerializedEntities.Select(so => so.Id).ToArray();
                }
            }

            return icb;
        }

        /// <summary>
        /// A non-playground tile whose index is "1" is placed after the tile that is currently last
        /// in TileList by SetNewIndex(last, null).
        /// </summary>
        private IDeviceTileViewModel AddDevice(DeviceTileModel model)
        {
            var deviceTile = this.deviceTileViewModelFactory.Invoke(model);
            deviceTile.LogicPages = this.logicPagesView;
            deviceTile.IsSelected = false;
            deviceTile.Manager = this;

            if (!deviceTile.IsPlayground && deviceTile.SmartIndex.Value == "1")
            {
                deviceTile.SmartIndex.SetNewIndex(this.TileList.Last().SmartIndex, null);
            }

            return deviceTile;
        }

        /// <summary>
        /// First throws if no device has the empty-Guid id; that tile is added before all others.
        /// </summary>
        private void AddDevices()
        {
            var model = this.repositoryService.RetrieveDeviceTileModels().ToList();
            this.TileList.Add(
                this.AddDevice(model.First(d => d.DeviceId == Guid.Empty.ToString()))
                );

            foreach (var deviceTileModel in model.Where(d => d.DeviceId != Guid.Empty.ToString()).Select(this.AddDevice))
            {
                this.TileList.Add(deviceTileModel);
            }
        }

        /// <summary>
        /// Duplicate tags are ignored; an added tag reaches ApplyFilter through the Tags change
        /// handler.
        /// </summary>
        private void AddTag(string tag)
        {
            if (!this.Tags.Contains(tag))
            {
                this.Tags.Add(tag);
            }
        }

        /// <summary>
        /// Skipped while a bulk change runs; HandleBulkChange syncs the selection when it ends.
        /// </summary>
        private void ApplyFilter()
        {
            if (this.logicPageManagementController.BulkChange)
            {
                return;
            }

            foreach (var tile in this.TileList)
            {
                tile.ApplyFilter(string.IsNullOrWhiteSpace(this.Filter) ? null : this.Filter, this.Tags, this.suggestions);
            }
        }

        /// <summary>
        /// Test if Drop operation is allowed within more or less the same <see cref="ILogicProject">ILogicProject</see>
        /// </summary>
        /// <param name="pageIds">LogicPage Model</param>
        /// <param name="predecessor">LogicPage is d after</param>
        /// <param name="successor">LogicPage is d before</param>
        /// <returns>DragDropOperations</returns>
        private DragDropOperations CanDropLogicPageIntoSameProject(IIdObject[] pageIds, LogicPageViewModel predecessor, LogicPageViewModel successor, string targetDeviceId)
        {
            // Only the first dragged id is looked up; if that page is not in the view, the drop is
            // refused.
            ILogicPageViewModel source;
            source = this.logicPagesView.FirstOrDefault(x => x.Id.Id == pageIds[0].Id);
            if (source == null)
            {
                return DragDropOperations.None;
            }

            // if the dropped tile is the predecessor or successor
            if (pageIds.Length == 1)
            {
                if (predecessor != null && predecessor.Id.Id == pageIds[0].Id)
                {
                    return DragDropOperations.None;
                }

                if (successor != null && successor.Id.Id == pageIds[0].Id)
                {
                    return DragDropOperations.None;
                }
            }

            // L1Controller when the first page already belongs to the target device (a reorder),
            // otherwise L2Controller (a move to another device).
            return (source.AssociatedDeviceId == targetDeviceId)
                        ? DragDropOperations.L1Controller
                        : DragDropOperations.L2Controller;
        }

        /// <summary>
        /// Updates the nodes of the project's pages to the newest versions in the library.
        /// </summary>
        private void OnUpdateLogicNodes()
        {
            this.updateController.UpdateProject();
        }

        /// <summary>
        /// Gets each page's logic nodes from a repository and watches every node's Version so the
        /// update command can be enabled as soon as a version changes.
        /// </summary>
        private void ObserveNodesVersion()
        {
            foreach (var node in this.logicPagesView.Select(vm => vm.Model).ToList().SelectMany(page => this.repositoryFactory.CreateRepository().GetChildCollection<INodeModel>(page, Selsatia.Sollemex.Universal.Types.QualifiedName.LogicNodes) ?? Enumerable.Empty<INodeModel>()).ToList())
            {
                PropertyObserverFactory.CreateStatic(node, () => node.Version, _ => this.UpdateLogicNodes.RaiseCanExecuteChanged(), false).Register(this);
            }
        }

        /// <summary>
        /// Every dragged id must resolve to a page in the repository; one missing page refuses the
        /// whole drop.
        /// </summary>
        private DragDropOperations CanDropPageIntoDifferentProject(IEnumerable<IIdObject> pageIds)
        {
            if (pageIds == null)
            {
                return DragDropOperations.None;
            }

            using (var repository = this.repositoryFactory.CreateRepository())
            {
                foreach (var pageId in pageIds)
                {
                    var dialogPageTo = repository.GetById<LogicPageModel>(pageId);
                    if (dialogPageTo == null)
                    {
                        return DragDropOperations.None;
                    }
                }
            }

            return DragDropOperations.L2Controller;
        }

        /// <summary>
        /// Works on a copy because unselecting a page removes it from selectedItems through
        /// HandleIsSelectedChanged; Clear then drops the remaining items such as tiles.
        /// </summary>
        private void ClearSelection()
        {
            foreach (var item in this.selectedItems.ToList())
            {
                item.IsSelected = false;
            }

            selectedItems.Clear();
        }

        /// <summary>
        /// Shows nothing when all ghosts are in view or no device is given. A visible tile shows
        /// the message itself; otherwise the tile's action message is set without display and the
        /// shared actionMessage text goes out as an info message.
        /// </summary>
        private void CreateNewLogicPageNotification(IDeviceTileViewModel selectedDevice, LogicPageModel newModel)
        {
            if (selectedDevice != null && selectedDevice.IsInView && !this.AllGhostsAreInView)
            {
                selectedDevice.SetActionMessage(
                    newModel.Name,
                    true);

                selectedDevice.OnNotification(new Selsatia.Sollemex.Universal.Types.NotifyActionPerformedEventArgs(Selsatia.Sollemex.Universal.Types.NotifyActionPerformedEventArgs.ActionNameEnum.addedDevice));
                return;
            }

            if (!this.AllGhostsAreInView && selectedDevice != null)
            {
                selectedDevice.SetActionMessage(
                    newModel.Name,
                    false);

                this.eventAggregator.ShowInfoMessage(actionMessage.Message);
            }
        }

        /// <summary>
        /// Pages from another project are duplicated onto the target device without keeping data
        /// points.
        /// </summary>
        private void ExecuteDropIntoDifferentProject(IEnumerable<IIdObject> pageIds, string targetDeviceId)
        {
            this.logicPageManagementController.Duplicate(
                pageIds,
                false,
                targetDeviceId,
                "SinglePageMovedBetweenProjects",
                "MultiplePagesMovedBetweenProjects",
                Resources.DragDropBetweenProjectCouldNotFindSourcePage);
        }

        /// <summary>
        /// Execute Drop with association of a specific device by reorder the local collection of <see cref="ILogicPage">ILogicPage</see>
        /// </summary>
        /// <param name="pageIdArray">the pages to move to another device</param>
        /// <param name="predecessor">LogicPage is d after</param>
        /// <param name="sucessor">LogicPage is d before</param>
        /// <param name="deviceId">deviceId</param>
        private void ExecuteDropIntoSameProject(IEnumerable<IIdObject> pageIdArray, ILogicPageViewModel predecessor, ILogicPageViewModel sucessor, string deviceId)
        {
            // Only pages present in this view are moved; with none found, an error message is
            // shown.
            var tilesToMove = (from page in this.logicPagesView where pageIdArray.Contains(page.Id) select page).ToList();
            if (tilesToMove.Count == 0)
            {
                this.eventAggregator.ShowInfoMessage(Resources.DragDropInSameProjectCouldNotFindPage, InfoMessageEventLevel.Error);
                return;
            }

            var toChange = new Collection<LogicPageViewModel>();
            // The cast requires the found view models to be LogicPageViewModel instances.
            tilesToMove.ForEach(p => { toChange.Add((LogicPageViewModel)p); });

            // The pages move to the target device and are then reordered between predecessor and
            // successor inside the callback; focus goes to the first moved page.
            this.logicPageManagementController.RunsOn(
                toChange,
                deviceId,
                () =>
                {
                    this.logicPageManagementController.ReorderLogicPage(toChange, predecessor, sucessor);
                });

            this.Focus = toChange.First();
        }

        /// <summary>
        /// Takes the first selected tile; without one, the device of the first selected page;
        /// without either, or when the tile is the playground, it returns the empty Guid.
        /// </summary>
        private string GetSelectedDeviceId()
        {
            var selectedDevice = this.selectedItems.OfType<IDeviceTileViewModel>().FirstOrDefault();
            if (selectedDevice == null)
            {
                ILogicPageViewModel selectedLogicPage = this.selectedItems.OfType<ILogicPageViewModel>().FirstOrDefault();
                if (selectedLogicPage != null)
                {
                    return selectedLogicPage.AssociatedDeviceId;
                }
            }

            return selectedDevice == null || selectedDevice.IsPlayground
                ? Guid.Empty.ToString() : selectedDevice.DeviceId;
        }

        private void HandleBulkChange()
        {
            this.SelectAddedObjects = this.logicPageManagementController.BulkChange;
            if (!this.logicPageManagementController.BulkChange)
            {
                this.SyncSelectedItems();
            }
        }

        /// <summary>
        /// On Add, an existing tile with the same DeviceId is reused and gets its Manager again,
        /// otherwise a new one is built. On Remove, the tile's LogicPages is detached before
        /// removal. Other actions such as Reset or Replace are ignored.
        /// </summary>
        private void HandleDeviceTilesCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs collectionChangeEventArgs)
        {
            if (collectionChangeEventArgs.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (var deviceTile in collectionChangeEventArgs.NewItems.OfType<DeviceTileModel>())
                {
                    var tileModel = deviceTile;
                    var tile = this.TileList.FirstOrDefault(t => t.DeviceId == tileModel.DeviceId) ?? this.AddDevice(deviceTile);

                    if (!this.TileList.Contains(tile))

                    {
                        this.TileList.Add(tile);
                    }
                    else
                    {
                        this.TileList[this.TileList.IndexOf(tile)].Manager = this;
                    }
                }
            }

            if (collectionChangeEventArgs.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (var deviceTile in collectionChangeEventArgs.OldItems.OfType<DeviceTileModel>())
                {
                    var tileModel = deviceTile;
                    var tile = this.TileList.FirstOrDefault(t => t.DeviceId == tileModel.DeviceId);

                    if (tile != null)
                    {
                        var index = this.TileList.IndexOf(tile);
                        this.TileList[index].LogicPages = null;
                        this.TileList.Remove(tile);
                    }
                }
            }
        }

        private void HandleHanleSettingsModelIsActivechanged()
        {
            if (!this.settingsModel.IsActive)
            {
                this.navigationService.NavigateToProjectStartPage();
            }
        }

        /// <summary>
        /// New pages are selected, placed after the last page of their device's sorted view, and
        /// observed. Removed pages lose their Manager and validation messages. In both cases memory
        /// footprints are recalculated once for each distinct device.
        /// </summary>
        private void HandleLogicPageCollectionChanges(System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            if (args.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (var page in args.NewItems.OfType<ILogicPageViewModel>())
                {
                    page.IsSelected = true;
                    var associatedDevice = this.tileList.FirstOrDefault(x => x.DeviceId == page.AssociatedDeviceId);
                    var existingTile = associatedDevice != null ? CollectionViewSource.GetDefaultView(associatedDevice.Children).OfType<LogicPageViewModel>().LastOrDefault() : null;
                    if (existingTile != null)
                    {
                        page.SmartIndex.SetNewIndex(existingTile, null);
                    }

                    this.ObserverLogicPage(page);
                }

                this.deviceConstraintsController.CalculateAndSaveMemoryFootprintForDevices(args.NewItems.OfType<ILogicPageViewModel>().Select(x => x.AssociatedDeviceId).Distinct());
            }

            if (args.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (ILogicPageViewModel page in args.OldItems.OfType<ILogicPageViewModel>())
                {
                    page.Manager = null;
                    this.logicEditorValidator.DeleteMessages(page.Model);
                }

                this.deviceConstraintsController.CalculateAndSaveMemoryFootprintForDevices(args.OldItems.OfType<ILogicPageViewModel>().Select(x => x.AssociatedDeviceId).Distinct());
            }
        }

        /// <summary>
        /// Observers are registered with this view model as owner; the page's AssociatedDeviceId
        /// and IsSelected changes drive placement and selection.
        /// </summary>
        private void ObserverLogicPage(ILogicPageViewModel page)
        {
            page.Manager = this;

            PropertyObserverFactory.CreateStatic(
                    page,
                    () => page.AssociatedDeviceId,
                    this.HandleAssociatedDeviceIdChanged,
                    false)
                .Register(this);

            PropertyObserverFactory.CreateStatic(
                    page,
                    () => page.IsSelected,
                    this.HandleIsSelectedChanged,
                    false)
                .Register(this);
        }

        /// <summary>
        /// Looks up the tile for the page's current AssociatedDeviceId and puts the page after that
        /// tile's last page in sorted order, or sets index "1" when the tile shows no pages.
        /// </summary>
        private void HandleAssociatedDeviceIdChanged(ILogicPageViewModel page)
        {
            var oldDevice = this.tileList.FirstOrDefault(x => x.DeviceId == page.AssociatedDeviceId);
            if (oldDevice != null)
            {
                var latestTile = CollectionViewSource.GetDefaultView(oldDevice.Children).OfType<LogicPageViewModel>().LastOrDefault();
                if (latestTile != null)
                {
                    page.SmartIndex.SetNewIndex(latestTile, null);
                }
                else
                {
                    page.SmartIndex.Value = "1";
                }
            }
        }

        /// <summary>
        /// Keeps selectedItems in step with the page's IsSelected without adding duplicates.
        /// </summary>
        private void HandleIsSelectedChanged(ILogicPageViewModel page)
        {
            if (page.IsSelected && !this.selectedItems.Contains(page))
            {
                this.selectedItems.Add(page);
            }
            else if (!page.IsSelected && this.selectedItems.Contains(page))
            {
                this.selectedItems.Remove(page);
            }
        }

        /// <summary>
        /// While a rename is pending, newly selected items join the snapshot and take the pending
        /// name; any other change, such as removal or reset, commits the pending rename.
        /// </summary>
        private void HandleSelectedTreeItemsCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                var newItemsList = e.NewItems.OfType<ITreeItem>().ToList();

                if (this.IsDirty)
                {
                    this.currentSelectedItems.AddRange(newItemsList);
                    foreach (var item in newItemsList)
                    {
                        item.BeginEdit();
                        item.Name = this.NameProp;
                    }
                }
            }
            else
            {
                if (this.IsDirty)
                {
                    this.OnRenameLastChangedSelectedElementsCommand();
                }
            }

            // The diagram editor can only be opened when exactly one item is selected.
            foreach (var page in this.selectedItems.OfType<LogicPageViewModel>())
            {
                page.CanOpenDiagramEditor = this.selectedItems.Count == 1;
            }

            this.IsPropertyFocused = false;
            this.IsPropertyReadOnly = this.SelectedItems.OfType<IDeviceTileViewModel>().Any();
            // NameProp is raised before ShowWatermarkHint because reading NameProp sets the hint.
            this.RaisePropertyChanged(() => this.NameProp);
            this.RaisePropertyChanged(() => this.ShowWatermarkHint);
            this.RaisePropertyChanged(() => this.MultipleItemsSelected);
            this.RaisePropertyChanged(() => this.HasObjectWithPropertiesSelected);
            this.RaisePropertyChanged(() => this.Selection);
            this.RaisePropertyChanged(() => this.FirstSelection);
            this.PasteLogicPagesWithoutDataCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Clipboard COM errors count as no data.
        /// </summary>
        private bool HasDataInClipboard()
        {
            try
            {
                return this.clipboard.HasData(ClipboardFormatString);
            }
            catch (COMException)
            {
                return false;
            }
        }

        /// <summary>
        /// "show", in any case, adds a ghost at the last position of the selected device; any other
        /// parameter removes it.
        /// </summary>
        private void OnGhost(string param)
        {
            string id = this.GetSelectedDeviceId();
            var device = this.tileList.FirstOrDefault(x => x.DeviceId == id);
            if (device == null)
            {
                return;
            }

            if (string.Compare(param, "show", StringComparison.OrdinalIgnoreCase) == 0)
            {
                device.Children.AddGhostAtLastPosition();
            }
            else
            {
                device.Children.RemoveGhost();
            }
        }

        /// <summary>
        /// Commits only when the last validation found no error and a snapshot exists; tiles in the
        /// snapshot are not renamed. IsDirty is reset either way, which drops a pending invalid
        /// name.
        /// </summary>
        private void OnRenameLastChangedSelectedElementsCommand()
        {
            if (string.IsNullOrEmpty(this.Error) && this.currentSelectedItems != null)
            {
                var pagesToChange = this.currentSelectedItems.OfType<LogicPageViewModel>().ToList();

                this.logicPageManagementController.Rename(
                    new Collection<LogicPageModel>(
                        pagesToChange.Select(page => page.Model).ToList()),
                    this.tempName);
            }

            this.IsDirty = false;
        }

        /// <summary>
        /// The target is the argument, then the last computed selection, then the first tile.
        /// </summary>
        private void PasteLogicPages(bool preserveDatapoints, ITreeItem invokedOn)
        {
            CopyLogicPagesClipboardContainer copyContent = null;

            if (invokedOn == null)
            {
                invokedOn = this.selection as ITreeItem;
            }

            if (invokedOn == null)
            {
                invokedOn = this.TileList.FirstOrDefault();
            }

            try
            {
                copyContent = this.clipboard.GetData<CopyLogicPagesClipboardContainer>(ClipboardFormatString);
            }
            catch (COMException)
            {
                this.eventAggregator.ShowInfoMessage(Selsatia.Sollemex.Resources.Resources.ClipboardAccessError, InfoMessageEventLevel.Error);
            }
            catch (SerializationException)
            {
                this.eventAggregator.ShowInfoMessage(Selsatia.Sollemex.Resources.Resources.ClipboardAccessError, InfoMessageEventLevel.Error);
            }

            if (copyContent?.PageUris?.FirstOrDefault() != null)
            {
                using (MouseCursor.Create())
                {
                    var pageUri = copyContent.PageUris.First();

                    // The target device is the page's device or the tile's own DeviceId.
                    var associatedDeviceId = invokedOn is LogicPageViewModel ? ((LogicPageViewModel)invokedOn).AssociatedDeviceId : ((DeviceTileViewModel)invokedOn).DeviceId;
                    // Data points are kept only when requested and the first copied page belongs
                    // to the current project.
                    var sameProject = this.projectProvider.IsInProject(new IdObject(pageUri.ToString()));

                    this.SelectAddedObjects = true;
                    this.logicPageManagementController.Duplicate(copyContent.PageUris.Select(x => new IdObject(x.ToString())), preserveDatapoints && sameProject, associatedDeviceId, "PasteLogicPage", "PasteLogicPages", Resources.CouldNotPasteAllPages);
                    this.SelectAddedObjects = false;
                }
            }
            else
            {
                // An empty or unreadable clipboard produces the clipboard error message.
                this.eventAggregator.ShowInfoMessage(Selsatia.Sollemex.Resources.Resources.ClipboardAccessError, InfoMessageEventLevel.Error);
            }
        }

        /// <summary>
        /// Tile and page ids are joined with '|', e.g. a tile "t1" and a page "p2" give "t1|p2";
        /// other items and empty ids are skipped.
        /// </summary>
        private void SaveSelectedItems()
        {
            var itemIds = this.selectedItems.Select(item => (item as IDeviceTileViewModel)?.Id.Id ?? (item as LogicPageViewModel)?.Id?.Id).Where(id => !string.IsNullOrEmpty(id));
            this.viewSettingsRepository.Set<string>("LogicEditor.PageManagement.SelectedItems", string.Join("|", itemIds));
        }

        /// <summary>
        /// Adds the selected tiles and their selected children that are still missing; it never
        /// removes items.
        /// </summary>
        private void SyncSelectedItems()
        {
            foreach (var device in this.TileList)
            {
                if (device.IsSelected && !this.SelectedItems.Contains(device))
                {
                    this.SelectedItems.Add(device);
                }

                foreach (var page in device.Children.OfType<IStructureItem>().ToList())
                {
                    if (page.IsSelected && !this.SelectedItems.Contains(page))
                    {
                        this.SelectedItems.Add((ITreeItem)page);
                    }
                }
            }
        }

        /// <summary>
        /// A null or false state turns the pages active, true turns them inactive. A single page is
        /// saved through its SaveCommand, several pages are set through
        /// SelectedLogicPagesViewModel, and tiles are left unchanged.
        /// </summary>
        private void ToggleIsActiveOnSelectedItemsCommand(bool? state)
        {
            var nextState = !state.HasValue || !state.Value;

            if (this.Selection is LogicPageViewModel viewModel)
            {
                viewModel.IsActive = nextState;

                if (viewModel.SaveCommand != null)
                {
                    viewModel.SaveCommand.Execute();
                }
            }
            else if (this.Selection is SelectedLogicPagesViewModel logicPages)
            {
                logicPages.IsActive = nextState;
            }
        }

        /// <summary>
        /// Marked serializable so it can be stored on the clipboard; it carries the relative page
        /// URIs that CopySelectedPages writes.
        /// </summary>
        [Serializable]
        internal class CopyLogicPagesClipboardContainer
        {
            public List<Uri> PageUris { get; set; }
        }
    }
}
