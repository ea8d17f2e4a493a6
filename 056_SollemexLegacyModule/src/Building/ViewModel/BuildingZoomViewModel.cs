/*
 * Shows one level of a building structure as tiles and lets the user drop, select, resize, rename
 * and delete what that level holds. SetCurrentLevel is the central step. It builds the child
 * building parts of the level through the building factory and wraps them in a ghost-preview
 * collection. When the level's subtype can hold devices, it also builds a merged
 * device-and-channel collection that stays in step with its source collections. Events from the
 * event aggregator lead back into this class: navigation changes the level, resize touches the
 * selected tiles, and delete asks for confirmation before passing the selection to the operation
 * manager. Weak collection-change listeners keep the empty-level hint and IsStructureEmpty
 * current.
 */
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Interactivity.DialogHelper;
using Selsatia.Sollemex.Models.Interfaces;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Structure;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Universal.Types.DragDrop;
using Sollemex.LegacyModule.Contracts.Building;
using Sollemex.LegacyModule.Properties;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace Sollemex.LegacyModule.Building.ViewModel
{
    /// <summary>
    /// The selection is shared with other views through the injected provider, so clearing or
    /// adding items here is seen everywhere that provider is used.
    /// </summary>
    public class BuildingZoomViewModel : NotificationObject, IBuildingZoomViewModel, ISelectedItemsProvider<IViewModel>, IDetachable, IDropTarget, IViewModel, INotifyPropertyChanged, ITileContainerViewModel, IWeakEventListener
    {
        private readonly ISelectedTreeItemViewModelCollectionProvider _selectedItemProvider;
        /// <summary>
        /// Turns an observable collection into a ghost-preview collection; it is called once for
        /// LocationCollection and once for the device/channel collection on each level change.
        /// </summary>
        private readonly Func<IObservableCollection, IGhostPreviewCollection> createGhostPreviewCollection;
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly IEventAggregator _eventAggregator;
        private readonly ICurrentProjectProvider _currentProjectProvider;
        private readonly IBuildingFactory _buildingFactory;
        private readonly IDeviceViewModelCollectionFactory _deviceViewModelCollectionFactory;
        private readonly IChannelViewViewModelCollectionFactory _channelViewViewModelCollectionFactory;
        private readonly bool applySorting;
        /// <summary>
        /// Builds the auto-selection attacher. CreateBuildingTypesObserver passes this object as
        /// the selection provider, LocationCollection as both change source and consumer, and a
        /// selector that returns each typed element's ChildCollection.
        /// </summary>
        private readonly Func<ISelectedItemsProvider<IViewModel>, INotifyCollectionChanged, IEnumerable<IViewModel>, IAutoSelectConsumer, Func<IViewModel, INotifyCollectionChanged>, IAutoSelectionAttacher> createAutoSelectionAttacher;
        private IAutoSelectionAttacher buildingTypesObserver;
        private readonly IViewController viewController;
        private readonly IBuildingTileModel structure;
        /// <summary>
        /// Counts the building parts and devices contained in a selection, and performs deletions
        /// while reporting each deleted item back.
        /// </summary>
        private readonly BuildingZoomOperationManager operationManager;
        /// <summary>
        /// Holds the merged devices and channels of the current level; it is null when the level's
        /// subtype cannot contain devices.
        /// </summary>
        private ViewModelCollection<IObservableServiceObject, IViewModel> itemCollection;
        private bool showHint;
        /// <summary>
        /// The device and channel source collections are kept so their CollectionChanged handlers
        /// can be removed before the next level replaces them.
        /// </summary>
        private IDeviceViewModelCollection _devices;
        private IChannelViewViewModelCollection _channels;

        public BuildingZoomViewModel(
              ISelectedTreeItemViewModelCollectionProvider selectedItemProvider
            , Func<IObservableCollection, IGhostPreviewCollection> createGhostPreviewCollection
            , INavigationRequestPerformer navigationRequestPerformer
            , Func<ISelectedItemsProvider<IViewModel>, INotifyCollectionChanged, IEnumerable<IViewModel>, IAutoSelectConsumer, Func<IViewModel, INotifyCollectionChanged>, IAutoSelectionAttacher> createAutoSelectionAttacher
            , IEventAggregator eventAggregator
            , ICurrentProjectProvider currentProjectProvider
            , IBuildingFactory buildingFactory
            , IDeviceViewModelCollectionFactory deviceViewModelCollectionFactory
            , IChannelViewViewModelCollectionFactory channelViewViewModelCollectionFactory
            , IViewController viewController
            , IBuildingTileModel model
            , IRepositoryFactory repositoryFactory
            , InteractionRequest<Confirmation> interactionRequest
            , bool applySorting = true)
        {
            this.createGhostPreviewCollection = createGhostPreviewCollection;
            this.createAutoSelectionAttacher = createAutoSelectionAttacher;
            _currentProjectProvider = currentProjectProvider;
            _buildingFactory = buildingFactory;
            _deviceViewModelCollectionFactory = deviceViewModelCollectionFactory;
            _channelViewViewModelCollectionFactory = channelViewViewModelCollectionFactory;
            this._selectedItemProvider = selectedItemProvider;
            this.navigationRequestPerformer = navigationRequestPerformer;

            _eventAggregator = eventAggregator;
            // The handlers run for every published event of these types; each one acts on the
            // current level and selection at the time it is raised.
            _eventAggregator.GetEvent<TypedElementNavigationEvent>().Subscribe(HandleNavigationEvent);
            _eventAggregator.GetEvent<TypedElementResizeEvent>().Subscribe(HandleResizeEvent);
            _eventAggregator.GetEvent<TypedElementDeleteEvent>().Subscribe(DeleteSelectedItems);
            // SetCurrentLevel reads applySorting, so it must be assigned before Reset runs below.
            this.applySorting = applySorting;
            DeleteBuildingPartConfirmationRequest = interactionRequest;
            this.viewController = viewController;
            operationManager = new BuildingZoomOperationManager(repositoryFactory, deviceViewModelCollectionFactory, channelViewViewModelCollectionFactory);
            // Loads the opened project as the first level. buildingTypesObserver is still null
            // here, so SetCurrentLevel skips recreating it.
            Reset();
            CreateChannelCommand = new RelayCommand(param => CreateChannel(param as IChannelViewTemplateModel));
            // The attacher watches LocationCollection, which it captures here. SetCurrentLevel
            // later replaces LocationCollection and then recreates the attacher for the new level.
            buildingTypesObserver = CreateBuildingTypesObserver();
            RenameCommand = new RelayCommand(ignore => RenameSelectedItem());
            structure = model;
        }

        /// <summary>
        /// Region name handed to the navigation performer when zooming into a typed element.
        /// </summary>
        public string ContainingRegionName { get; set; }
        public IGhostPreviewCollection PreviewEnabledCollection { get; private set; }
        public ILocationCollection LocationCollection { get; private set; }
        public IServiceObject CurrentLevel { get; private set; }

        public ICommand CreateChannelCommand { get; private set; }
        public ICommand RenameCommand { get; private set; }

        public IGhostPreviewCollection PreviewEnabledDevices { get; private set; }
        /// <summary>
        /// Prefers the device/channel preview when the current level holds devices, and falls back
        /// to the building-part preview otherwise.
        /// </summary>
        public IGhostPreviewCollection PreviewableChildren => PreviewEnabledDevices ?? PreviewEnabledCollection;
        public bool IsStructureEmpty => structure.IsBuildingStructureEmpty;
        /// <summary>
        /// A new command is created on every read; it can execute only with a non-empty selection,
        /// and passing null deletes just the selection.
        /// </summary>
        public ICommand DeleteCommand => new RelayCommand(ignored => DeleteSelectedItems(null), ignored => SelectedItems.Any());
        public ICommand ChooseTemplateCommand => new RelayCommand(mo => ChooseTemplae());

        /// <summary>
        /// Each read returns a new identity, so two reads never compare equal.
        /// </summary>
        public IIdObject Id
        {
            get
            {
                // "N" formats the GUID as 32 hex digits without hyphens, and that text serves as
                // both the relative URI and the id string.
                var guid = Guid.NewGuid().ToString("N");
                return new IdObject(new Uri(guid, UriKind.RelativeOrAbsolute), guid);
            }
        }

        public ICollection<IViewModel> SelectedItems => _selectedItemProvider.SelectedItems;

        public bool ShowHint
        {
            get { return showHint; }
            private set
            {
                showHint = value;
                RaisePropertyChanged(() => ShowHint);
            }
        }

        /// <summary>
        /// Yields at most one element: the current level, if the factory turns it into a room view
        /// model.
        /// </summary>
        public IEnumerable<IRoomViewModel> CurrentRooms
        {
            get
            {
                var typedElement = _buildingFactory.Create(CurrentLevel as IDynamicModel);
                if (typedElement != null)
                {
                    var roomViewModel = typedElement as IRoomViewModel;
                    if (roomViewModel != null)
                        yield return roomViewModel;
                }
            }
        }

        public bool AllGhostsAreInView { get; set; }

        public InteractionRequest<Confirmation> DeleteBuildingPartConfirmationRequest { get; private set; }
        /// <summary>
        /// A value that is not a dynamic model, including null, yields Room. For a dynamic model,
        /// its "Subtype" member is converted through the nullable enum converter, and a null result
        /// also falls back to Room.
        /// </summary>
        public static TypedElementSubTypeEnum GetSubType(IServiceObject typedElement)
        {
            var subTypeEnum = TypedElementSubTypeEnum.Room;
            if (typedElement is IDynamicModel)
            {
                var subType = TypeDescriptor.GetConverter(typeof(TypedElementSubTypeEnum?));
                subTypeEnum = (TypedElementSubTypeEnum?)subType.ConvertFrom(((IDynamicModel)typedElement).GetMember("Subtype")) ?? TypedElementSubTypeEnum.Room;
            }

            return subTypeEnum;
        }

        /// <summary>
        /// A device dropped on a level that can hold devices returns TransferModelOnly when it
        /// carries a Model, which means a new device. It returns RemoveFromExistingCollection when
        /// it carries only a ModelId, which means a move. Any other device drop returns None. A
        /// channel on such a level returns TransferModelOnly. Everything else, including a channel
        /// on a level without devices, is decided by LocationCollection.
        /// </summary>
        public DragDropOperations CanDrop(IDragDropOperationArgs operationRequest)
        {
            var devTransferObj = operationRequest.DragItem as IDeviceTransferObject;
            IDynamicModel parentModel = CurrentLevel as IDynamicModel;
            var state = GetSubType(parentModel);

            if (devTransferObj != null)
            {
                if (state.CanContainDevices())
                {
                    // creating preview
                    if (devTransferObj.Model != null)
                        return DragDropOperations.TransferModelOnly;

                    // moving existing device
                    if (devTransferObj.ModelId != null)
                        return DragDropOperations.RemoveFromExistingCollection;
                }

                // can't drop device on building parts that are not rooms.
                return DragDropOperations.None;
            }

            if (operationRequest.DragItem is IChannelTransferObject && state.CanContainDevices())
            {
                // creating channel preview.
                // current only building parts with type room support adding channels.
                return DragDropOperations.TransferModelOnly;
            }

            return LocationCollection.CanDrop(operationRequest);
        }

        /// <summary>
        /// Releases the preview wrappers and the attacher, clears the shared selection and detaches
        /// every building part. The foreach casts each item, so every element of LocationCollection
        /// must be an ITypedElement.
        /// </summary>
        public void Detach()
        {
            PreviewEnabledCollection.Detach();
            if (PreviewEnabledDevices != null)
                PreviewEnabledDevices.Detach();

            buildingTypesObserver.Detach();
            SelectedItems.Clear();
            foreach (ITypedElement typedElement in LocationCollection)
            {
                typedElement.Detach();
            }
        }

        /// <summary>
        /// Device and channel drops are handed to the typed element the factory builds for the
        /// current level, and are dropped silently if it builds none. All other drops go to
        /// LocationCollection.
        /// </summary>
        public void ExecuteDrop(IDragDropOperationArgs operation)
        {
            if (operation.DragItem is IDeviceTransferObject
                || operation.DragItem is IChannelTransferObject)
            {
                var typedElement = _buildingFactory.Create(CurrentLevel as IDynamicModel);
                if (typedElement != null)
                {
                    typedElement.ExecuteDrop(operation);
                    return;
                }
            }
            else
            {
                LocationCollection.ExecuteDrop(operation);
            }
        }

        /// <summary>
        /// An empty selectedItemId means nothing is selected after the switch.
        /// </summary>
        public void SetCurrentLevel(IServiceObject newLevel, string selectedItemId = "")
        {
            CurrentLevel = newLevel;
            var parentModel = CurrentLevel as IDynamicModel;
            var state = GetSubType(parentModel);

            LocationCollection = _buildingFactory.CreateLocationCollection(parentModel, state);

            PreviewEnabledCollection = createGhostPreviewCollection(LocationCollection);
            // The weak listener routes changes of the new collection to ReceiveWeakEvent.
            CollectionChangedEventManager.AddListener(LocationCollection, this);

            // The attacher captured the previous LocationCollection, so it is replaced whenever
            // the level changes after construction.
            if (buildingTypesObserver != null)
            {
                buildingTypesObserver.Detach();
                buildingTypesObserver = CreateBuildingTypesObserver();
            }

            if (state.CanContainDevices())
            {
                itemCollection = new ViewModelCollection<IObservableServiceObject, IViewModel>();
                // Handlers must come off the old device and channel collections before
                // RefreshItemCollection overwrites those fields. Otherwise, changes in the old
                // level would still push items into the new itemCollection.
                DeattachToViewModelCollections();
                RefreshItemCollection(parentModel);
                PreviewEnabledDevices = createGhostPreviewCollection(itemCollection);
                CollectionChangedEventManager.AddListener(itemCollection, this);
                AttachToViewModelCollections();
                // Selection is applied only after itemCollection is filled, because
                // SetSelectedItem searches it by id.
                SetSelectedItem(selectedItemId);
            }
            else
            {
                itemCollection = null;
                PreviewEnabledDevices = null;
                // InputCollectionChanged also returns early while itemCollection is null, so stray
                // events from the old sources have no effect.
                DeattachToViewModelCollections();
            }

            // Runs after both collections are set, since the hint depends on both being empty.
            SetShowHint();

            if (applySorting)
                ApplySorting();
        }
        public void Reset()
        {
            SetCurrentLevel(_currentProjectProvider.GetCurrentOpenedProject(), "");
        }

        /// <summary>
        /// Reads LocationCollection at call time, so the result follows only the collection that is
        /// current when this runs.
        /// </summary>
        private IAutoSelectionAttacher CreateBuildingTypesObserver()
        {
            return createAutoSelectionAttacher(this,
                LocationCollection,
                LocationCollection as ObservableCollection<ITypedElement>,
                LocationCollection,
                locationCol =>
                {
                    var typedElement = locationCol as ITypedElement;
                    return typedElement != null ? typedElement.ChildCollection : null;
                });
        }

        /// <summary>
        /// Called for changes in LocationCollection or itemCollection. Returning true tells the
        /// weak event manager the event was handled.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            SetShowHint();
            RaisePropertyChanged(() => IsStructureEmpty);
            return true;
        }

        /// <summary>
        /// Devices are added before channels, so in a mixed level all devices precede channels in
        /// itemCollection. The device collection is used without a null check, but the channel
        /// collection is checked.
        /// </summary>
        private void RefreshItemCollection(IDynamicModel parentModel)
        {
            // devices
            _devices = _deviceViewModelCollectionFactory.Create(parentModel.GetAssociationCollection(TypedElementProperties.Devices));
            if (_devices.Any())
            {
                itemCollection.AddRange(_devices.ToList());
            }

            // channels
            _channels = _channelViewViewModelCollectionFactory.Create(parentModel.GetAssociationCollection(TypedElementProperties.Channels));
            if (_channels != null && _channels.Any())
            {
                itemCollection.AddRange(_channels.ToList());
            }
        }

        private void DeattachToViewModelCollections()
        {
            if (_devices != null)
                _devices.CollectionChanged -= InputCollectionChanged;
            if (_channels != null)
                _channels.CollectionChanged -= InputCollectionChanged;
        }

        private void AttachToViewModelCollections()
        {
            if (_devices != null)
                _devices.CollectionChanged += InputCollectionChanged;
            if (_channels != null)
                _channels.CollectionChanged += InputCollectionChanged;
        }

        /// <summary>
        /// Only the first entry of NewItems or OldItems is handled. Add skips items already
        /// present, and Remove skips absent ones. Other actions such as Replace, Move or Reset
        /// leave itemCollection unchanged; for example, a Reset on the device source keeps the old
        /// devices shown.
        /// </summary>
        private void InputCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (itemCollection == null)
                return;

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    var deviceViewModel = e.NewItems[0] as IViewModel;
                    if (deviceViewModel != null)
                    {
                        if (!itemCollection.Contains(deviceViewModel))
                        {
                            itemCollection.Add(deviceViewModel);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    var devViewModel = e.OldItems[0] as IViewModel; ;
                    if (devViewModel != null)
                    {
                        if (itemCollection.Contains(devViewModel))
                        {
                            itemCollection.Remove(devViewModel);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Adds the matching item to the shared selection without clearing what is already
        /// selected. An empty id or no match changes nothing.
        /// </summary>
        private void SetSelectedItem(string selectedItemId)
        {
            IViewModel item;

            if (!string.IsNullOrEmpty(selectedItemId))
            {
                item = itemCollection.FirstOrDefault(_ => _.Id.Id == selectedItemId);
                if (item != null)
                {
                    _selectedItemProvider.SelectedItems.Add(item);
                    var structureItem = item as IStructureItem;
                    if (structureItem != null)
                    {
                        structureItem.IsSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Clearing first leaves exactly one sort, by SmartIndex ascending, on the building-part
        /// preview's default view.
        /// </summary>
        private void ApplySorting()
        {
            var defaultView = CollectionViewSource.GetDefaultView(PreviewEnabledCollection);
            defaultView.SortDescriptions.Clear();
            defaultView.SortDescriptions.Add(new SortDescription("SmartIndex", ListSortDirection.Ascending));
        }

        /// <summary>
        /// Reached from the delete event with an element, and from DeleteCommand with null.
        /// </summary>
        private void DeleteSelectedItems(TypedElementDeleteEventArg typedElementDeleteEventArg)
        {
            // Confirmation counts the current selection and any element passed with the event
            // that is not selected.
            var itemsToConfirm = new List<IViewModel>(SelectedItems);
            // Example: with rooms A and B selected and an event for C, the confirmation covers A,
            // B and C.
            if (typedElementDeleteEventArg != null && !SelectedItems.Contains(typedElementDeleteEventArg.Element))
                itemsToConfirm.Add(typedElementDeleteEventArg.Element);
            if (AskForDeleteConfirmation(itemsToConfirm))
            {
                using (var mouseCursor = MouseCursor.Create())
                {
                    // An event element outside the selection is deleted through its own command
                    // first. The operation manager then deletes the selection and calls back for
                    // each item, which removes it from the selection.
                    if (typedElementDeleteEventArg != null)
                    {
                        if (!SelectedItems.Contains(typedElementDeleteEventArg.Element))
                        {
                            typedElementDeleteEventArg.Element.DeleteCommand.Execute(typedElementDeleteEventArg.Element.Model);
                            _selectedItemProvider.SelectedItems.Remove(typedElementDeleteEventArg.Element);

                        }
                    }
                    operationManager.DeleteItems(SelectedItems, AfterDeleteSelectedItems);

                }
            }
        }

        private string FormatDialogMessageForDeleteBuildingParts(BuildingZoomOperationManager.ContainedElementCount elements)
        {
            // The building-part count and then the device count are passed to the resource message
            // in that order.
            return string.Format(CultureInfo.CurrentUICulture, Resources.DeleteBuildingPartConfimMessage, elements.BuildingPartCount, elements.DeviceCount);
        }

        /// <summary>
        /// No dialog is shown when every item is a device view model, which includes an empty list,
        /// or when the items contain no building parts or devices. Otherwise the result is whatever
        /// the callback sets, and it stays false unless Raise invokes the callback before
        /// returning.
        /// </summary>
        private bool AskForDeleteConfirmation(ICollection<IViewModel> items)
        {
            bool confirmationResult = false;
            BuildingZoomOperationManager.ContainedElementCount containedElements = operationManager.GetContainedElementsCount(items);

            DialogConfirmation dialogConfirmation = new DialogConfirmation { Title = Resources.DeletePartsDialogHeader, DeclineButtonText = Resources.DeletePartDeclineText };
            if (items.All(item => item is ISelsatiaDeviceViewModel))
                return true;

            // no building parts nor devices contained.
            if (containedElements.BuildingPartCount == 0 && containedElements.DeviceCount == 0)
                return true;

            dialogConfirmation.Content = FormatDialogMessageForDeleteBuildingParts(containedElements);
            dialogConfirmation.ConfirmButtonText = Resources.DeletePartConfirmationText;

            DeleteBuildingPartConfirmationRequest.Raise(dialogConfirmation, cb =>
            {
                confirmationResult = cb.Confirmed;
            });

            return confirmationResult;
        }

        /// <summary>
        /// Callback from the operation manager for each item it deleted.
        /// </summary>
        private void AfterDeleteSelectedItems(IViewModel deletedItem)
        {
            _selectedItemProvider.SelectedItems.Remove(deletedItem);
        }

        private void ChooseTemplae()
        {
            viewController.ShowBuildingWizard();
        }

        private void SetShowHint()
        {
            // A null itemCollection counts as empty, so a level that cannot hold devices shows the
            // hint as soon as it has no building parts.
            ShowHint = !LocationCollection.Any() && (itemCollection == null || !itemCollection.Any());
            if (ShowHint)
            {
                // With nothing shown, any remaining selection would point at items that are not on
                // screen.
                SelectedItems.Clear();
            }
        }

        /// <summary>
        /// Navigates first and only then switches the level to the element's model. Any exception,
        /// from navigation, the cast or SetCurrentLevel, is swallowed, so a failed navigation
        /// leaves the current level unchanged.
        /// </summary>
        private void ZoomIn(ITypedElement typedElement)
        {
            try
            {
                navigationRequestPerformer.PerformNavigation("BuildingZoomView", ContainingRegionName, typedElement.Id);
                SetCurrentLevel(((IDynamicViewModel)typedElement).Model);
            }
            catch (Exception)
            {
            }
        }

        private void HandleNavigationEvent(TypedElementNavigationEventArg navigationEventArg)
        {
            // Zooming into the parent first means the final level is always the navigation target,
            // reached by way of its parent.
            if (navigationEventArg.Parent != null)
                ZoomIn(navigationEventArg.Parent);

            ZoomIn(navigationEventArg.NavigationTarget);
        }

        private void HandleResizeEvent(TypedElementResizeEventArg resizeEventArg)
        {
            // Only selected building-part tiles are resized; selected devices or channels that are
            // not typed elements are left unchanged.
            foreach (var item in SelectedItems.OfType<ITypedElement>())
            {
                item.ChangeTileSize(resizeEventArg.Size);
            }
        }
        private void RenameSelectedItem()
        {
            // Only the first renamable item in the selection is renamed, even when several are
            // selected.
            var renamable = SelectedItems.OfType<IStructureItem>().FirstOrDefault();
            if (renamable != null)
                renamable.RenameCommand.Execute(null);
        }

        /// <summary>
        /// A channel is created only when the current level is a room; on any other level the
        /// request does nothing.
        /// </summary>
        private void CreateChannel(IChannelViewTemplateModel channelViewInfo)
        {
            // Create typed element based on CurrentLevel DynamicModel
            var typedElement = _buildingFactory.Create(CurrentLevel as IDynamicModel);

            if (typedElement != null)
            {
                // Create channel based on template.
                var roomViewModel = typedElement as IRoomViewModel;

                if (roomViewModel != null)
                {
                    roomViewModel.CreateChannelCommand.Execute(channelViewInfo);
                }
            }
        }
    }
}
