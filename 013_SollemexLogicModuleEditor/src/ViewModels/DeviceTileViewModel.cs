namespace Sollemex.LogicModule.Editor.ViewModels
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Diagnostics.Contracts;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.ChangeIcon;
    using Selsatia.Sollemex.Core.Contracts.Icons;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Interfaces;
    using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
    using Resources = Sollemex.LogicModule.Editor.Properties.Resources;
    using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;
    using Selsatia.Sollemex.Universal.Mvvm;
    using Selsatia.Sollemex.Universal.Types;
    using Selsatia.Sollemex.Universal.Types.DragDrop;

    using Sollemex.LogicModule.Editor.Models;
    using Sollemex.LogicModule.Editor.Properties;
    using Sollemex.LogicModule.Editor.Utility;

    using Prism.Commands;
    using Prism.Interactivity.InteractionRequest;

    /// <summary>
    ///     The device tile view model.
    /// </summary>
    public class DeviceTileViewModel : ViewModelBase, IDragDropInfo, IDeviceTileViewModel
    {
        /// <summary>
        ///     The action message.
        /// </summary>
        private readonly IActionMessage actionMessage;

        /// <summary>
        ///     The navigation history.
        /// </summary>
        private readonly INavigationHistory navigationHistory;

        /// <summary>
        ///     The navigation request performer.
        /// </summary>
        private readonly INavigationRequestPerformer navigationRequestPerformer;

        /// <summary>
        ///     The project provider.
        /// </summary>
        private readonly ICurrentProjectProvider projectProvider;

        /// <summary>
        ///     The view settings repository.
        /// </summary>
        private readonly IViewSettingsRepository viewSettingsRepository;

        /// <summary>
        ///     The device icon receiver.
        /// </summary>
        private readonly IDeviceIconReceiver deviceIconReceiver;

        /// <summary>
        ///     The filter string.
        /// </summary>
        private string filterString;

        /// <summary>
        ///     The suggestions.
        /// </summary>
        private IEnumerable<string> suggestions;

        /// <summary>
        ///     The device tile model.
        /// </summary>
        private DeviceTileModel deviceTileModel;

        /// <summary>
        ///     The filter tags.
        /// </summary>
        private IEnumerable<string> filterTags;

        /// <summary>
        ///     The logic pages.
        /// </summary>
        private IObservableCollection<ILogicPageViewModel> logicPages;

        /// <summary>
        ///     The children.
        /// </summary>
        private IGhostPreviewCollection children;

        /// <summary>
        ///     The scroll position.
        /// </summary>
        private double scrollPosition;

        /// <summary>
        ///     The smart index.
        /// </summary>
        private SmartIndex smartIndex;

        /// <summary>
        ///     The tile size.
        /// </summary>
        private int tileSize;

        /// <summary>
        ///     The token.
        /// </summary>
        private WeakEventCollectionToken token;

        /// <summary>
        ///     The collection view.
        /// </summary>
        private ListCollectionView collectionView;

        /// <summary>
        ///     The is highlighted.
        /// </summary>
        private bool isHighlighted;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DeviceTileViewModel" /> class.
        /// </summary>
        /// <param name="deviceTileModel">
        ///     The device tile model.
        /// </param>
        /// <param name="viewSettingsRepository">
        ///     The view settings repository.
        /// </param>
        /// <param name="repositoryFactory">
        ///     The repository factory.
        /// </param>
        /// <param name="actionMessage">
        ///     The action message.
        /// </param>
        /// <param name="process">
        ///     The process.
        /// </param>
        /// <param name="navigationHistory">
        ///     The navigation history.
        /// </param>
        /// <param name="navigationRequestPerformer">
        ///     The navigation request performer.
        /// </param>
        /// <param name="projectProvider">
        ///     The project provider.
        /// </param>
        /// <param name="deviceIconReceiver">
        ///     The device icon receiver.
        /// </param>
        public DeviceTileViewModel(
            DeviceTileModel deviceTileModel,
            IViewSettingsRepository viewSettingsRepository,
            IRepositoryFactory repositoryFactory,
            IActionMessage actionMessage,
            IProcess process,
            INavigationHistory navigationHistory,
            INavigationRequestPerformer navigationRequestPerformer,
            ICurrentProjectProvider projectProvider,
            IDeviceIconReceiver deviceIconReceiver)
        {
            this.viewSettingsRepository = viewSettingsRepository;
            this.actionMessage = actionMessage;
            this.navigationHistory = navigationHistory;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.projectProvider = projectProvider;
            this.deviceIconReceiver = deviceIconReceiver;
            this.suggestions = new List<string>();

            // A new repository is created for each execution and disposed when the save completes.
            this.SaveCommand = new DelegateCommand(
                () =>
                    {
                        using (var repository = repositoryFactory.CreateRepository())
                        {
                            repository.UpdateAndSave(this.Model);
                        }
                    });

            this.ChangeSizeCommand = new DelegateCommand<string>(
                param =>
                    {
                        // The repository is disposed only after SaveChanges, so the size update
                        // and its change record are written together.
                        using (var repository = repositoryFactory.CreateRepository())
                        {
                            // This throws on text that is not an integer. Values outside 1..3 are
                            // clamped by the TileSize setter before the switch reads them.
                            this.TileSize = int.Parse(param, CultureInfo.InvariantCulture);
                            repository.Update(this.Model);
                            // After clamping, every value matches a case. The initial key is only
                            // a default.
                            var sizeKey = "StandardSizeString";
                            switch (this.TileSize)
                            {
                                case 1:
                                    sizeKey = "StandardSizeString";
                                    break;
                                case 2:
                                    sizeKey = "DoubleSizeString";
                                    break;
                                case 3:
                                    sizeKey = "TripleSizeString";
                                    break;
                            }

                            // The tile name is passed as literal text, and the size key is passed
                            // as a resource key to be localized.
                            repository.SaveChanges(
                                "DeviceTileSizeChanged",
                                new LocalizationElement(this.Name, false),
                                new LocalizationElement(sizeKey, true));
                        }
                    });
            // The model is set after the commands exist. Its setter reads DeviceId and TileSize,
            // so the two dependencies must already be assigned.
            this.Model = deviceTileModel;

            // Creating is never allowed on a device tile, because CanExecute always returns false.
            this.CreateCommand = new RelayCommand(ignore => { }, param => false);
            this.RenameCommand = new RelayCommand(ignore => { });

            this.NavigateToSelsatiaAppShop = new RelayCommand(
                param => process.Start(AppShopUrlProvider.GetUrl()));
            this.GoToLicenseManagementCommand = new RelayCommand(_ => this.GoToLicenseManagement());

            this.BigTileContextMenu = "BigTileDeviceContextMenuLogic";
            this.BigTileMenu = "BigTileDevieMenuLogic";

            this.TinyTileContextMenu = "BigTileDeviceContextMenuLogic";
            this.IsDeletable = false;
        }

        /// <summary>
        ///     Save name command.
        /// </summary>
        public ICommand SaveNameCommand { get; } = new RelayCommand(_ => { });

        /// <summary>
        ///     Show details command.
        /// </summary>
        public ICommand ShowDetailsCommand { get; } = new RelayCommand(ignore => { }, ignore => false);

        /// <summary>
        ///     The notification.
        /// </summary>
        public event EventHandler<NotifyActionPerformedEventArgs> Notification;

        /// <summary>
        ///     Gets the double size header text.
        /// </summary>
        public static string DoubleSizeHeaderText => Resources.DoubleSizeString;

        /// <summary>
        ///     Gets the paste without data header text.
        /// </summary>
        public static string PasteWithoutDataHeaderText => Resources.PasteWithoutDataHeaderText;

        /// <summary>
        ///     Gets the standard size header text.
        /// </summary>
        public static string StandardSizeHeaderText => Resources.StandardSizeString;

        /// <summary>
        ///     Gets the triple size header text.
        /// </summary>
        public static string TripleSizeHeaderText => Resources.TripleSizeString;

        /// <summary>
        ///     Gets the paste header text.
        /// </summary>
        public static string PasteHeaderText => Resources.PasteHeaderText;

        /// <summary>
        /// Gets the create command.
        /// </summary>
        public ICommand CreateCommand { get; }

        /// <summary>
        ///     Gets the icon.
        /// </summary>
        /// <value>The icon.</value>
        public string Icon => !this.IsPlayground
                                  ? this.deviceIconReceiver.GetDeviceIconResource(this.Model.Type)
                                  : "SelsatiaIconGeneralDrafts";

        /// <summary>
        ///     Gets the big icon.
        /// </summary>
        public string BigIcon { get; }

        /// <summary>
        ///     Gets a value indicating whether this instance is deletable.
        /// </summary>
        public bool IsDeletable { get; }

        /// <summary>
        ///     Gets the action message.
        /// </summary>
        /// <returns>The action message.</returns>
        public string ActionMessage => this.actionMessage.Message;

        /// <summary>
        ///     Gets the big tile context menu.
        /// </summary>
        /// <value>The big tile context menu.</value>
        public string BigTileContextMenu { get; }

        /// <summary>
        ///     Gets the device id that owns/has created this item
        /// </summary>
        /// <value>The device id.</value>
        public string DeviceId => this.Model.DeviceId;

        /// <summary>
        ///     Gets the message which is shown during drag operations.
        /// </summary>
        /// <returns>
        ///     The drag/drop message.
        /// </returns>
        public string DragDropMessage => this.Name;

        /// <summary>
        ///     Gets the error.
        /// </summary>
        public string Error { get; }

        /// <summary>
        ///     Gets the unique <see cref="IIdObject" /> identifier of the item.
        /// </summary>
        /// <returns>
        ///     A unique identifier.
        /// </returns>
        /// <remarks>
        ///     The <see cref="IIdObject" /> is used to communicate with the <see cref="IConfigurationService" />.
        /// </remarks>
        public IIdObject Id => this.Model.Id;

        /// <summary>
        ///     Gets a value indicating whether this instance is double tile size.
        /// </summary>
        public bool IsDoubleTileSize => this.TileSize == 2;

        /// <summary>
        ///     Gets or sets a value indicating whether this is the source of an active drag/drop operation.
        /// </summary>
        /// <value>
        ///     Default value is <c>False</c>.
        /// </value>
        public bool IsDragSource
        {
            get
            {
                if (this.Model?.DeviceId == null)
                {
                    return false;
                }

                // A tile whose device id is the empty GUID is the playground. It cannot be
                // dragged.
                return this.Model.DeviceId != Guid.Empty.ToString();
            }

            // The setter ignores the value, so drag state always follows the device id.
            set
            {
            }
        }

        /// <summary>
        ///     Gets a value indicating whether this instance is in edit mode.
        /// </summary>
        public bool IsInEditMode { get; }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is in view.
        /// </summary>
        public bool IsInView { get; set; }

        /// <summary>
        ///     Gets a value indicating whether this instance is playground.
        /// </summary>
        public bool IsPlayground => this.DeviceId == Guid.Empty.ToString();

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary>
        ///     Gets a value indicating whether this instance is standard tile size.
        /// </summary>
        public bool IsStandardTileSize => this.TileSize == 1;

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is tiny tile.
        /// </summary>
        public bool IsTinyTile { get; set; }

        /// <summary>
        ///     Gets a value indicating whether this instance is triple tile size.
        /// </summary>
        public bool IsTripleTileSize => this.TileSize == 3;

        /// <summary>
        ///     Gets the delete building part confirmation request.
        /// </summary>
        public InteractionRequest<Confirmation> DeleteBuildingPartConfirmationRequest { get; }

        /// <summary>
        ///     Gets or sets the logic pages.
        /// </summary>
        /// <value>The logic pages.</value>
        public IObservableCollection<ILogicPageViewModel> LogicPages
        {
            get
            {
                return this.logicPages;
            }

            set
            {
                // This is a reference comparison, so assigning the same collection again does not
                // add a second handler.
                if (this.LogicPages == value)
                {
                    return;
                }

                this.logicPages = value;

                if (this.logicPages != null)
                {
                    // The token is kept in Disposables so the handler is detached when the tile is
                    // disposed. Handlers from earlier collections stay registered until then.
                    this.token = this.logicPages.AddCollectionChangeHandler(this.HandleLogicPagesChanged);
                    this.Disposables.Add(this.token);
                    this.Children = new GhostPreviewCollection(this.logicPages);
                    // If the default view is not a ListCollectionView, Children is still set but
                    // has no sort or filter.
                    this.collectionView = CollectionViewSource.GetDefaultView(this.Children) as ListCollectionView;

                    if (this.collectionView == null)
                    {
                        return;
                    }

                    this.collectionView.CustomSort = new SmartIndexComparer();

                    this.collectionView.Filter = item =>
                        {
                            // The ghost drag preview must always be shown, whatever the filter is.
                            if (item is GhostItem)
                            {
                                return true;
                            }

                            var page = item as ILogicPageViewModel;
                            if (page?.Model != null)
                            {
                                // A page is shown when it belongs to this device, carries every
                                // tag in filterTags, and, if text is set, either carries a
                                // suggested tag or its name contains the text. The name match
                                // ignores case and surrounding spaces. A null tag list or null
                                // text puts no limit on the result.
                                return page.Model.DeviceId == this.DeviceId && (this.filterTags == null
                                        || this.filterTags.All(tag => page.Model.Tags.Contains(tag)))
                                       && (this.filterString == null || (this.suggestions != null
                                                                         && this.suggestions.Any(
                                                                             suggestion => page.Model.Tags.Contains(
                                                                                 suggestion)))
                                           || page.Model.Name.ToUpperInvariant().Trim()
                                               .Contains(this.filterString.ToUpperInvariant().Trim()));
                            }

                            // Pages without a model, and items that are not pages, are hidden.
                            return false;
                        };
                    return;
                }

                // A null collection clears Children. The old view's sort and filter go with it.
                this.Children = null;
            }
        }

        /// <summary>
        ///     Gets or sets the manager.
        /// </summary>
        public LogicPageManagementViewModel Manager { get; set; }

        /// <summary>
        ///     Gets or sets the model.
        /// </summary>
        public DeviceTileModel Model
        {
            get
            {
                return this.deviceTileModel;
            }

            set
            {
                // The follow-up runs only when the reference changes. Setting null keeps the
                // previous tile size and scroll position.
                if (this.SetProperty(ref this.deviceTileModel, value))
                {
                    if (value != null)
                    {
                        // The tile size is copied through the clamping setter, so a stored size
                        // outside 1..3 is clamped to that range and written back to the model.
                        this.TileSize = this.deviceTileModel.TileSize;
                        // The saved scroll position is kept per device id. It defaults to 0 when
                        // none is stored.
                        this.ScrollPosition = this.viewSettingsRepository.Get("DeviceTile", this.DeviceId, "ScrollPosition", 0d);
                        // The handler from a replaced model stays attached until the tile is
                        // disposed.
                        this.Disposables.Add(
                            this.deviceTileModel.AddPropertyChangeHandler(this.HandleDeviceTileModelChanged));
                    }
                }
            }
        }

        /// <summary>
        ///     Gets or sets the name of the view model.
        /// </summary>
        public string Name
        {
            get
            {
                return this.Model.Name;
            }

            set
            {
                // The name always comes from the model. Binding code must not write it.
                throw new NotSupportedException("Can not set the 'Name' on the model. This is not supported!");
            }
        }

        /// <summary>
        ///     Gets the open command.
        /// </summary>
        public ICommand OpenCommand => null;

        /// <summary>
        ///     Gets the paste logic pages without data command.
        /// </summary>
        public DelegateCommand<ITreeItem> PasteLogicPagesWithoutDataCommand
        {
            get
            {
                if (this.Manager == null)
                {
                    // The paste command comes from the manager, so Manager must be assigned before
                    // anything binds to this property.
                    throw new InvalidOperationException(string.Format("No manager set"));
                }

                return this.Manager.PasteLogicPagesWithoutDataCommand;
            }
        }

        /// <summary>
        /// Gets the children.
        /// </summary>
        public IGhostPreviewCollection Children
        {
            get
            {
                return this.children;
            }

            private set
            {
                if (Equals(value, this.children))
                {
                    return;
                }

                this.children = value;
                this.RaisePropertyChanged(nameof(this.Children));
            }
        }

        /// <summary>
        /// Gets the rename command.
        /// </summary>
        public ICommand RenameCommand { get; }

        /// <summary>
        /// Gets the save command.
        /// </summary>
        public ICommand SaveCommand { get; }

        /// <summary>
        ///     Gets or sets the scroll position.
        /// </summary>
        public double ScrollPosition
        {
            get
            {
                return this.scrollPosition;
            }

            set
            {
                // The value is stored only when it changed, which avoids a settings write for
                // every unchanged scroll event.
                if (!this.SetProperty(ref this.scrollPosition, value))
                {
                    return;
                }

                this.viewSettingsRepository.Set("DeviceTile", this.DeviceId, "ScrollPosition", value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether [show tile marker].
        /// </summary>
        public bool ShowTileMarker
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the tool tip text for the tile marker.
        /// </summary>
        public string TileMarkerToolTipText
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [show tile unavailable marker].
        /// </summary>
        public bool ShowTileUnavailableMarker
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the smart index.
        /// </summary>
        public ISmartIndex SmartIndex => this.smartIndex
                                         ?? (this.smartIndex = new SmartIndex(
                                                () => this.Model.SmartIndex,
                                                newValue =>
                                                    {
                                                        this.Model.SmartIndex = newValue;
                                                        this.RaisePropertyChanged(nameof(this.SmartIndex));
                                                    }));

        /// <summary>
        /// Gets or sets the size of the tile.
        /// </summary>
        public int TileSize
        {
            get
            {
                return this.tileSize;
            }

            set
            {
                // The size is clamped to the range 1..3. For example, 0 becomes 1 and 5 becomes 3.
                var size = Math.Min(3, Math.Max(1, value));

                if (this.SetProperty(ref this.tileSize, size))
                {
                    // The clamped size is pushed to the model. The model's change event then
                    // reaches HandleDeviceTileModelChanged, which sets the same value again.
                    this.Model.TileSize = this.tileSize;
                    this.RaisePropertyChanged(() => this.IsStandardTileSize, this.RaisePropertyChanged);
                    this.RaisePropertyChanged(() => this.IsDoubleTileSize, this.RaisePropertyChanged);
                    this.RaisePropertyChanged(() => this.IsTripleTileSize, this.RaisePropertyChanged);
                }
            }
        }

        /// <summary>
        /// Gets the tiny tile context menu.
        /// </summary>
        /// <value>The tiny tile context menu.</value>
        public string TinyTileContextMenu { get; }
        #region Warning stuff

        public bool ShowWarningIcon => false;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is highlighted.
        /// </summary>
        public bool IsHighlighted
        {
            get
            {
                return this.isHighlighted;
            }

            set
            {
                this.SetProperty(ref this.isHighlighted, value);
            }
        }

        public int ColorCode => 0;

        public DrawingBrush WarningIcon => null;

        public ICommand ResolveWarningCommand => null;
        #endregion
        /// <summary>
        /// Gets the change icon view model.
        /// </summary>
        public IChangeIconControlViewModel ChangeIconViewModel { get; }

        /// <summary>
        /// Gets the error message for the property with the given name.
        /// </summary>
        /// <param name="columnName">The name of the property.</param>
        /// <returns>The error message.</returns>
        public string this[string columnName] => this.Error;

        /// <summary>
        /// Gets the DeviceTile size in percent of the RAM.
        /// </summary>
        public double UsedRamInPercent => this.Model.UsedMemory / this.Model.AvailableMemory * 100;

        /// <summary>
        /// Gets the DeviceTile size in percent of the Flash.
        /// </summary>
        public double UsedFlashInPercent => this.Model.UsedFlash / this.Model.AvailableFlash * 100;

        /// <summary>
        /// Security Area
        /// </summary>
        public object SelectedSecurityArea => null;

        /// <summary>
        /// Gets the visibility of the security area.
        /// </summary>
        public Visibility ShowSecurity => Visibility.Collapsed;

        /// <summary>
        ///     Gets or sets the command that changes the tile size.
        /// </summary>
        public ICommand ChangeSizeCommand { get; set; }

        /// <summary>
        ///     Gets the navigate to selsatia app shop.
        /// </summary>
        public ICommand NavigateToSelsatiaAppShop { get; }

        /// <summary>
        ///     Gets the go to license management command.
        /// </summary>
        public ICommand GoToLicenseManagementCommand { get; }

        /// <summary>
        /// Gets the logic menu string
        /// </summary>
        public string BigTileMenu { get; }

        /// <summary>
        /// Gets or sets a value indicating whether [clear multi selection on drag].
        /// </summary>
        /// <value><c>true</c> if [clear multi selection on drag]; otherwise, <c>false</c>.</value>
        public bool ClearMultiSelectionOnDrag { get; set; }

        /// <summary>
        /// Gets or sets the name of the container control.
        /// </summary>
        /// <value>The name of the container control.</value>
        public string ContainerControlName { get; set; }

        /// <summary>
        /// The begin edit.
        /// </summary>
        public void BeginEdit()
        {
        }

        /// <summary>
        ///     Determines whether the item can drop the specified <see cref="IDragDropOperationArgs" />.
        /// </summary>
        /// <param name="operationRequest">The <see cref="IDragDropOperationArgs" />.</param>
        /// <returns>
        ///     <see cref="DragDropOperations.Move" /> if dragging is allowed, otherwise <see cref="DragDropOperations.None" />.
        /// </returns>
        public DragDropOperations CanDrop(IDragDropOperationArgs operationRequest)
        {
            // This requires Manager. It throws a NullReferenceException when Manager is not set.
            return this.Manager.CanDropLogicPage(operationRequest, this.DeviceId);
        }

        /// <summary>
        ///     The end edit.
        /// </summary>
        public void EndEdit()
        {
        }

        /// <summary>
        /// Executes the drop.
        /// </summary>
        /// <param name="operation">The operation.</param>
        public Task ExecuteDrop(IDragDropOperationArgs operation)
        {
            // This runs synchronously. The returned task is already complete.
            this.Manager.ExecuteDropLogicPage(operation, this.DeviceId);

            return Task.CompletedTask;
        }

        /// <summary>
        ///     Called when notification appears.
        /// </summary>
        /// <param name="e">
        ///     The e.
        /// </param>
        public void OnNotification(NotifyActionPerformedEventArgs e)
        {
            this.Notification?.Invoke(this, e);
        }

        /// <summary>
        ///     The set action message.
        /// </summary>
        /// <param name="elementName">
        /// Name of the element.
        /// </param>
        /// <param name="withDestination">
        /// If set to <c>true</c> [with destination].
        /// </param>
        public void SetActionMessage(string elementName, bool withDestination)
        {
            this.actionMessage.SetMessage(elementName, this, withDestination);

            // The message is raised only when the action message service produced one.
            if (this.ActionMessage != null)
            {
                this.RaisePropertyChanged(() => this.ActionMessage, this.RaisePropertyChanged);
            }
        }

        /// <summary>
        /// Gets the item as the given type. If it
        /// is not of the given type null is returned.
        /// </summary>
        /// <typeparam name="T">The Type to cast to.</typeparam>
        /// <returns>The items as the requested type. Null if it is not of
        /// that type.</returns>
        public T GetModel<T>() where T : class
        {
            return this.Model as T;
        }

        /// <summary>
        /// Applies the filter.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="tags">The tags.</param>
        /// <param name="newSuggestions">The new suggestions.</param>
        public void ApplyFilter(
            string filter,
            IEnumerable<string> tags,
            IEnumerable<string> newSuggestions)
        {
            this.filterString = filter;
            this.filterTags = tags;
            this.suggestions = newSuggestions;
            // This refreshes the default view that the filter in LogicPages reads. The three
            // filter fields must be assigned before the refresh.
            CollectionViewSource.GetDefaultView(this.Children)?.Refresh();
        }

        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <returns>The name of the item.</returns>
        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        ///     Disposes this instance.
        /// </summary>
        public override void Dispose()
        {
            // Pages are disposed only when LogicPages was assigned.
            this.LogicPages?.ForEach(me => me.Dispose());
            base.Dispose();
        }

        /// <summary>
        /// The handle device tile model changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="propertyChangedEventArgs">
        /// The property changed event args.
        /// </param>
        private void HandleDeviceTileModelChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // The model may raise events off the UI thread, so the notifications are marshalled to
            // the dispatcher.
            Dispatch.Action(
                () =>
                    {
                        this.RaisePropertyChanged(propertyChangedEventArgs.PropertyName);

                        if (propertyChangedEventArgs.PropertyName == nameof(this.TileSize))
                        {
                            // The field is written directly so the setter is not called again. The
                            // setter would write the value back into the model and raise the event
                            // again.
                            this.tileSize = this.Model.TileSize;
                            this.RaisePropertyChanged(() => this.TileSize, this.RaisePropertyChanged);
                            this.RaisePropertyChanged(() => this.IsStandardTileSize, this.RaisePropertyChanged);
                            this.RaisePropertyChanged(() => this.IsDoubleTileSize, this.RaisePropertyChanged);
                            this.RaisePropertyChanged(() => this.IsTripleTileSize, this.RaisePropertyChanged);
                        }
                        
                        // Memory percentages are raised again on every model change, because any
                        // of the memory fields may have changed.
                        this.RaisePropertyChanged(() => this.UsedRamInPercent, this.RaisePropertyChanged);
                        this.RaisePropertyChanged(() => this.UsedFlashInPercent, this.RaisePropertyChanged);
                    },
                DispatcherPriority.Normal,
                true);
        }

        /// <summary>
        /// The handle logic pages changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="notifyCollectionChangedEventArgs">
        /// The notify collection changed event args.
        /// </param>
        private void HandleLogicPagesChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Only removals or resets while a logic page is open are checked. The open page is
            // compared by its id.
            if (notifyCollectionChangedEventArgs.OldItems != null
                && !string.IsNullOrEmpty(this.viewSettingsRepository.Get<string>("CurrentLogicPage")))
            {
                if (notifyCollectionChangedEventArgs.Action == NotifyCollectionChangedAction.Remove
                    || notifyCollectionChangedEventArgs.Action == NotifyCollectionChangedAction.Reset)
                {
                    var deletedViewModel = notifyCollectionChangedEventArgs.OldItems.OfType<ILogicPageViewModel>()
                        .FirstOrDefault(page => page.Model.Id.Id == this.viewSettingsRepository.Get<string>("CurrentLogicPage"));
                    if (deletedViewModel != null)
                    {
                        // The open page is marked deleted so its editor can react once the page
                        // has left this device.
                        deletedViewModel.Model.IsDeleted = true;
                    }
                }
            }
        }

        /// <summary>
        /// Navigates to the license management.
        /// </summary>
        private void GoToLicenseManagement()
        {
            // The history is cleared first, and the opened project is navigated to before the
            // license view. The license view then sits on top of the project and not on an earlier
            // history.
            this.navigationHistory.ResetHistory(false);

            var openedProjectId = this.projectProvider.GetCurrentProjectId();

            this.navigationRequestPerformer.PerformNavigation(
                "OpenedProject",
                "MiddleRegion",
                openedProjectId,
                false);

            this.navigationRequestPerformer.PerformNavigation(
                ViewNames.LicenseManagerView,
                "MiddleRegion",
                null,
                false);
        }
    }
}
