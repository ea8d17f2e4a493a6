/*
 * Shows one level of a building structure and handles the user's work on it: selection, copy and
 * paste through the clipboard, deletion with confirmation, renaming, device commands, drag and
 * drop, and navigation to other levels. The level's service object is kept in CurrentLevel, and a
 * view model built for it by the building factory is kept in CurrentLevelViewModel. Every drop,
 * paste and child lookup runs through that view model. Changing level goes through
 * InternalSetLevel, which clears weak listeners, rebuilds the level view model when the level
 * object differs, recomputes the drop hint and then reapplies the selection. Selection is shared
 * with the rest of the UI through the provider's SelectedItems collection, which is mirrored into
 * AllSelectedItems.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
using Selsatia.Sollemex.Core.Contracts.DragDrop;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;
using Selsatia.Sollemex.Core.Ui.Interfaces.Components;
using Selsatia.Sollemex.Interactivity.DialogHelper;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Infrastructure.Assistant;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Universal.Types.DragDrop;
using Prism.Events;
using Prism.Interactivity.InteractionRequest;
using IViewController = Selsatia.Sollemex.Core.Contracts.IViewController;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
using ISelectedTreeItemViewModelCollectionProvider = Selsatia.Sollemex.Core.Contracts.ISelectedTreeItemViewModelCollectionProvider;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using IBuildingZoomViewModel = Selsatia.Sollemex.Core.Contracts.IBuildingZoomViewModel;
using IBuildingFactory = Selsatia.Sollemex.Core.Contracts.Buildings.IBuildingFactory;

namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    /// <summary>
    /// Serves as both the building zoom view model and the provider of the current level, so other
    /// components read CurrentLevel and CurrentLevelId from the same instance that changes them.
    /// </summary>
    public class BuildingZoomViewModel : NotifyBindableBase, IBuildingZoomViewModel, IBuildingZoomViewCurrentLevelProvider
    {
        /// <summary>
        /// When true, the Children view of each newly built level view model is sorted by
        /// SmartIndex ascending.
        /// </summary>
        private readonly bool applySorting;
        private readonly IBuildingFactory buildingFactory;
        private readonly IClipboard clipboard;
        private readonly IEventAggregator eventAggregator;
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly IBuildingZoomOperationManager operationManager;
        private readonly ISelectedTreeItemViewModelCollectionProvider selectedItemProvider;
        private readonly IViewController viewController;
        private readonly ICollectionObserverFactory collectionObserverFactory;
        /// <summary>
        /// Copies changes from the provider's SelectedItems into AllSelectedItems, using weak
        /// collection-change event managers.
        /// </summary>
        private readonly CollectionSynchronizer<object> selectedItemsObserver;
        private readonly ILocationService locationService;
        /// <summary>
        /// Backing value of ShowDropHint; it is written only through that setter, which raises
        /// change notification only on a real change.
        /// </summary>
        private bool isStructureEmpty;

        /// <summary>
        /// Initializes a new instance of the BuildingZoomViewModel model.
        /// </summary>
        public BuildingZoomViewModel(
            ISelectedTreeItemViewModelCollectionProvider selectedItemProvider,
            INavigationRequestPerformer navigationRequestPerformer,
            IEventAggregator eventAggregator,
            IViewController viewController,
            InteractionRequest<Confirmation> interactionRequest,
            IBuildingZoomOperationManager buildingZoomOperationManager,
            IDragDropObserver dragDropObserver,
            IBuildingFactory locationViewModelCreator,
            IClipboard clipboard,
            ICollectionObserverFactory collectionObserverFactory,
            ILocationService locationService,
            bool applySorting = true)
        {
            // The factory supplies the root (entry point) and builds the view model for each
            // level.
            buildingFactory = locationViewModelCreator;
            this.clipboard = clipboard;
            this.collectionObserverFactory = collectionObserverFactory;
            this.locationService = locationService;
            this.selectedItemProvider = selectedItemProvider;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.eventAggregator = eventAggregator;
            this.applySorting = applySorting;
            DeleteBuildingPartConfirmationRequest = interactionRequest;
            this.viewController = viewController;
            DragDropObserver = dragDropObserver;

            operationManager = buildingZoomOperationManager;

            // The subscriptions are made before Initialize; when GetEvent returns null, the
            // null-conditional call skips the subscription.
            this.eventAggregator.GetEvent<TypedElementNavigationEvent>()
                                ?.Subscribe(HandleNavigationEvent);
            this.eventAggregator.GetEvent<TypedElementResizeEvent>()
                                ?.Subscribe(HandleResizeEvent);

            // CurrentLevel is still null here, so Initialize picks the root and builds its view
            // model; the drop hint and the selection are set up only later, through Reset or
            // SetCurrentLevel.
            Initialize();

            RenameCommand = new RelayCommand(ignore => RenameSelectedItem());

            // Paste and copy get CanExecute delegates, so their buttons follow the clipboard
            // contents and the current selection.
            PasteCommand = new RelayCommand(ignored => PasteCopiedItemsCommandExecuted(), ignored => CanPasteItems());

            CopyCommand = new RelayCommand(ignored => CopySelectedItemsCommandExecuted(), ignored => CanCopyItems());

            DeleteCommand = new RelayCommand(ignored => DeleteSelectedItems(), ignored => CanDelete());

            ChangeDevicePasswordCommand = new RelayCommand(ignored => ChangeDevicePassword());

            UnlockSelectedDevicesCommand = new RelayCommand(UnlockSelectedDevices);

            // Created after Initialize, and filled from the provider's SelectedItems by the
            // synchronizer below.
            AllSelectedItems = new ObservableCollection<object>();
            selectedItemsObserver = new CollectionSynchronizer<object>(
                this.selectedItemProvider.SelectedItems,
                AllSelectedItems,
                new WeakCollectionChangeEventManagerProvider());
        }

        /// <summary>
        /// The same key is used for SetData, HasData and GetData, so a paste only sees data that a
        /// copy stored under this string.
        /// </summary>
        public string ClipboardFormatString => "BuldingZoomViewModel";

        public ObservableCollection<object> AllSelectedItems { get; set; }

        public bool AllGhostsAreInView { get; set; }
        public string ContainingRegionName { get; set; }
        public string ContainingHeaderRegionName { get; set; }
        public IServiceObject CurrentLevel { get; private set; }
        public IStructureItem CurrentLevelViewModel { get; private set; }

        public InteractionRequest<Confirmation> DeleteBuildingPartConfirmationRequest { get; }

        public ICommand DeleteCommand { get; }
        public ICommand CopyCommand { get; }
        public ICommand PasteCommand { get; }

        /// <summary>
        /// True when the level shows the empty-structure hint. Its value is computed by
        /// SetShowHint, and it changes both CanDrop and IsDragItemValid.
        /// </summary>
        public bool ShowDropHint
        {
            get => isStructureEmpty;
            private set
            {
                if (value.Equals(isStructureEmpty))
                {
                    return;
                }

                isStructureEmpty = value;
                RaisePropertyChanged(nameof(ShowDropHint));
            }
        }

        public ICommand RenameCommand { get; }

        /// <inheritdoc/>
        public ICollection<IViewModel> SelectedItems => selectedItemProvider.SelectedItems;

        /// <inheritdoc/>
        public ICommand UnlockSelectedDevicesCommand { get; }

        public ICommand ChangeDevicePasswordCommand { get; }
        public string CurrentLevelViewModelName => CurrentLevelViewModel?.Name;
        public IIdObject CurrentLevelId => CurrentLevel?.Id;
        public IDropTarget CurrentDropTarget => CurrentLevelViewModel as IDropTarget;
        public IDragDropObserver DragDropObserver { get; }

        /// <summary>
        /// Items that are not IStructureItem are ignored, and an empty selection gives false.
        /// </summary>
        public bool CanDelete()
        {
            return SelectedItems.OfType<IStructureItem>().Any(si => si.IsDeletable);
        }

        /// <summary>
        /// While the hint is shown, Copy or Link is offered without asking any target; otherwise
        /// the decision goes to the level view model, which must then be an IDropTarget.
        /// </summary>
        public DragDropOperations CanDrop(IDragDropOperationArgs operationRequest)
        {
            if (ShowDropHint)
            {
                return DragDropOperations.Copy | DragDropOperations.Link;
            }

            return CurrentDropTarget.CanDrop(operationRequest);
        }

        /// <summary>
        /// Examples: an empty selection or any selected device gives false, and two channel
        /// sub-component tiles give true. A selection with no sub-component tiles at all also gives
        /// true, because All over an empty sequence is true.
        /// </summary>
        public bool CanCopyItems()
        {
            if (SelectedItems.Any() && !SelectedItems.OfType<IDeviceViewModel>().Any())
            {
                return SelectedItems.OfType<ISubComponentTileViewModel>().All(
                    subComponent => subComponent.GetSubComponentType() == SubComponentType.Channel);
            }

            return false;
        }

        public bool CanPasteItems()
        {
            return clipboard.HasData(ClipboardFormatString);
        }

        /// <summary>
        /// Each IDragSource builds a transfer object, and each object is cast to ISerializable
        /// before it is stored. A COMException from the clipboard becomes an error info message
        /// instead of propagating.
        /// </summary>
        public void CopySelectedItemsCommandExecuted()
        {
            ISerializable[] itemsToCopy = SelectedItems.OfType<IDragSource>().Select(item => item.CreateTransferObject())
                                                       .Cast<ISerializable>().ToArray();
            try
            {
                clipboard.SetData(ClipboardFormatString, itemsToCopy);
            }
            catch (COMException)
            {
                eventAggregator.ShowInfoMessage(Resources.Resources.ClipboardAccessError, InfoMessageEventLevel.Error);
            }
        }

        /// <summary>
        /// The using block keeps the MouseCursor object alive for the whole paste. Clipboard data
        /// is turned back into serialized service objects and wrapped as a Copy-or-Move operation
        /// with no extra drag info.
        /// </summary>
        public void PasteCopiedItemsCommandExecuted()
        {
            using (MouseCursor.Create())
            {
                IList<ISerializedServiceObject> items =
                    ModelSerializer.GetSerializedData<ISerializedServiceObject>(clipboard.GetData(ClipboardFormatString))
                                   .ToList();
                IDragDropOperationArgs itemsToPaste = new DragDropOperationArgs(
                    DragDropOperations.Copy | DragDropOperations.Move,
                    items, null, null);
                // The last creation target receives the paste. With no targets, or when the last
                // one is not an IDropTarget, nothing is pasted. Passing null drag info means the
                // root check in GetCreationTargets never refuses a paste.
                if (GetCreationTargets(null).LastOrDefault() is not IDropTarget targetLocation)
                {
                    return;
                }

                targetLocation.ExecuteDrop(itemsToPaste);
            }
        }

        /// <summary>
        /// After confirmation, the operation manager deletes the items and calls
        /// AfterDeleteSelectedItems for each deleted one. The other lambdas format a per-device
        /// error from CannotUnpairDevice and EntityName, keep only results that failed and were not
        /// cancelled by the user, and supply each result's message.
        /// </summary>
        public async Task DeleteItems(ICollection<IViewModel> items)
        {
            if (AskForDeleteConfirmation(items))
            {
                // ConfigureAwait(false) means the code after the await need not resume on the
                // calling context.
                await viewController.ExecuteWithIgnoreErrorDialog(delete => operationManager.DeleteItems(
                                                                      items,
                                                                      AfterDeleteSelectedItems,
                                                                      delete),
                                                                  r => string.Format(
                                                                      Resources.Resources.CannotUnpairDevice,
                                                                      r.Device.EntityName),
                                                                  r => r.Error && !r.IsUserCancelled,
                                                                  r => r.Message).ConfigureAwait(continueOnCapturedContext: false);
            }
        }

        /// <summary>
        /// Runs as a command handler, so the caller gets no task and cannot observe failures.
        /// Deletable items are taken out of the selection before the deletion starts.
        /// </summary>
        public async void DeleteSelectedItems()
        {
            ICollection<IViewModel> items = new List<IViewModel>();
            // ToList takes a snapshot, because the loop removes items from SelectedItems while it
            // walks them.
            SelectedItems.OfType<IStructureItem>().ToList().ForEach(item =>
            {
                if (item.IsDeletable)
                {
                    items.Add(item as IViewModel);
                    SelectedItems.Remove(item as IViewModel);
                }
            });

            await DeleteItems(items);
        }

        /// <summary>
        /// Runs synchronously and returns a completed task. A null DragItems does nothing. On a
        /// location level the check is all or nothing: if one item is invalid, nothing is dropped,
        /// a warning is shown and a selection reset is published.
        /// </summary>
        public Task ExecuteDrop(IDragDropOperationArgs operation)
        {
            if (operation.DragItems != null)
            {
                // Items that are not ITransferObject arrive as null, fail both checks in
                // IsDragItemValid and so block the whole drop.
                if (CurrentLevelViewModel is ILocationViewModel locationViewModel && !operation.DragItems.All(dragItem => IsDragItemValid(dragItem as ITransferObject, locationViewModel)))
                {
                    eventAggregator.GetEvent<SetInfoMessageEvent>()?.Publish(new SetInfoMessageEventArgs(
                                                                                 Resources.Resources.PleaseAddBuildingFirst,
                                                                                 InfoMessageEventLevel.Warn));
                    eventAggregator.GetEvent<ResetSelectionEvent>()?.Publish(null);
                }
                else
                {
                    CurrentDropTarget.ExecuteDrop(operation);
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns to the root with nothing selected; unlike SetCurrentLevel, it publishes no
        /// state-changed event.
        /// </summary>
        public void Reset()
        {
            InternalSetLevel(GetRoot(), "");
        }

        public IIdObject GetRootId()
        {
            return GetRoot().Id;
        }

        /// <summary>
        /// Listeners to BuildingZoomViewStateChangedEvent are notified only after the level, drop
        /// hint and selection are all in place.
        /// </summary>
        public void SetCurrentLevel(IServiceObject newLevel, string selectedItemId = "")
        {
            InternalSetLevel(newLevel, selectedItemId);
            RaiseStateChanged();
        }

        /// <summary>
        /// Targets are chosen in order of preference: selected containers that are not component
        /// tiles; else the building, building-part and floor children of the level; else the level
        /// itself when it is a location with a subtype; else the level when it is a container.
        /// Example: no selection and two floor children give both floors, and paste uses the
        /// second.
        /// </summary>
        public IEnumerable<IBuildingTileViewItemContainer> GetCreationTargets(
            IDragDropInfo dragDropInfo)
        {
            List<IBuildingTileViewItemContainer> containers =
                SelectedItems.Where(c => !(c is IComponentTileViewModel))
                             .OfType<IBuildingTileViewItemContainer>().ToList();
            if (!containers.Any())
            {
                // GetType() returns a concrete type, never an interface, so the two typeof
                // comparisons never match. Only buildings, apartments (building parts) and floors
                // are admitted here.
                containers = CurrentLevelViewModel.Children.OfType<IBuildingTileViewItemContainer>().Where(
                                     target => target.GetType() == typeof(IViewModel) ||
                                               target.GetType() == typeof(ILocationViewModel) &&
                                               ((ILocationViewModel) target).SubType ==
                                               TypedElementSubTypeEnum.NoSubType ||
                                               target is ILocationViewModel level &&
                                               (level.SubType == TypedElementSubTypeEnum.Building ||
                                                level.SubType == TypedElementSubTypeEnum.BuildingPart ||
                                                level.SubType == TypedElementSubTypeEnum.Floor))
                             .ToList();
            }

            // Reached only when neither the selection nor the children supplied a target.
            if (!containers.Any() && CurrentLevelViewModel is ILocationViewModel locationViewModel && !locationViewModel.SubType.Equals(TypedElementSubTypeEnum.NoSubType))
            {
                containers.Add(locationViewModel);
            }

            // Last fallback, which can also add a location whose SubType is NoSubType, since the
            // previous step skipped it.
            if (!containers.Any() && CurrentLevelViewModel is IBuildingTileViewItemContainer viewModel)
            {
                containers.Add(viewModel);
            }

            Type? locationViewModelType = typeof(ILocationViewModel);
            // If any target is a location with SubType NoSubType and the dragged info is one of
            // the NotDropableOnRoot types, all targets are refused. A warning is published and an
            // empty list is returned. A null dragDropInfo never matches, so paste always passes
            // this check.
            if (containers.Any(target => locationViewModelType.IsInstanceOfType(target) &&
                                         target is ILocationViewModel {SubType: TypedElementSubTypeEnum.NoSubType}) &&
                NotDropableOnRoot.Any(intrfc => intrfc.IsInstanceOfType(dragDropInfo)))
            {
                eventAggregator.GetEvent<SetInfoMessageEvent>().Publish(new SetInfoMessageEventArgs(
                                                                            Resources.Resources.CannotAddToSelection,
                                                                            InfoMessageEventLevel.Warn));

                return new List<IBuildingTileViewItemContainer>();
            }

            return containers;
        }

        /// <summary>
        /// ContainingRegionName must be set before any navigation, because every zoom targets that
        /// region. The selected item's id is passed as the selectedId parameter.
        /// </summary>
        public void ZoomInWithSelectedItem(IIdObject location, IIdObject selectedItem, bool withoutBreadCrumbStep = false)
        {
            navigationRequestPerformer.PerformNavigationWithParameters(ViewNames.BuildingZoomView, ContainingRegionName, location, withoutBreadCrumbStep, new Dictionary<string, string> { { "selectedId", selectedItem.Id } });
        }

        public void ZoomInWithOutSelectedItem(IIdObject location, bool withoutBreadCrumbStep = false)
        {
            navigationRequestPerformer.PerformNavigation(ViewNames.BuildingZoomView, ContainingRegionName, location, withoutBreadCrumbStep);
        }

        /// <summary>
        /// Lets the caller choose the view, and also passes the sidebar region name; a null
        /// navigation performer skips the call.
        /// </summary>
        public void ZoomInWithSelectedItem(string viewName, IIdObject idObject, string selectedId, string deviceSideBarRegionName)
        {
            navigationRequestPerformer?.PerformNavigationWithParameters(viewName, ContainingRegionName, idObject, false, new Dictionary<string, string> { { "selectedId", selectedId }, { "SideBarContentRegion", deviceSideBarRegionName } });
        }

        /// <summary>
        /// Only direct children of the level are searched; items nested inside child location tiles
        /// do not count as big tiles.
        /// </summary>
        public bool IsBigTile(IIdObject id)
        {
            return CurrentLevelViewModel.Children.OfType<IViewModel>().Any(child => id.Equals(child.Id));
        }

        /// <summary>
        /// Compares the level with the factory's entry point; when the factory is null, the
        /// comparison is made against null.
        /// </summary>
        public bool IsRoot()
        {
            return CurrentLevel.Equals(buildingFactory?.GetEntryPoint());
        }

        public IIdObject GetParentLocationIdOfCurrentLevel()
        {
            return GetParentLocationId(CurrentLevelId);
        }

        /// <summary>
        /// Delegates the lookup to the location service.
        /// </summary>
        public IIdObject GetParentLocationId(IIdObject id)
        {
            return locationService.GetLocationId(id, 1);
        }

        /// <summary>
        /// Does nothing for a null or already empty list, so callers need no null checks.
        /// </summary>
        private static void Clear(IList items)
        {
            if (items != null && items.Any())
            {
                items.Clear();
            }
        }

        /// <summary>
        /// Called by the operation manager once for each deleted item, so the shared selection
        /// never keeps deleted items.
        /// </summary>
        private void AfterDeleteSelectedItems(IViewModel deletedItem)
        {
              selectedItemProvider.SelectedItems.Remove(deletedItem);
        }

        private ILocationModel GetRoot()
        {
            return buildingFactory.GetEntryPoint();
        }

        /// <summary>
        /// The default view is shared by every binding to the same Children collection, so this
        /// sort applies to all of them. Old sort descriptions are cleared first, so repeated calls
        /// do not stack.
        /// </summary>
        private void ApplySorting()
        {
            ICollectionView collectionView = CollectionViewSource.GetDefaultView(CurrentLevelViewModel.Children);
            if (collectionView != null)
            {
                Clear(collectionView.SortDescriptions);
                collectionView.SortDescriptions.Add(new SortDescription("SmartIndex", ListSortDirection.Ascending));
            }
        }

        /// <summary>
        /// The dialog is skipped when the seven counts add up to less than 2. A total of 1 deletes
        /// at once, and 2 or more ask first. The result is read after Raise returns, so it is true
        /// only if the callback ran and confirmed by then.
        /// </summary>
        private bool AskForDeleteConfirmation(ICollection<IViewModel> items)
        {
            BuildingZoomOperationManager.ContainedElementCount containedElements = operationManager.GetContainedElementsCount(items);
            if (containedElements.BuildingPartCount + containedElements.DeviceCount + containedElements.AlarmComponentCount + containedElements.FunctionCount + containedElements.ComponentCount + containedElements.SubComponentCount + containedElements.ChannelRefCount < 2)
            {
                return true;
            }

            var dialogConfirmation = new DialogConfirmation()
            {
                Title = Resources.Resources.DeletePartsDialogHeader,
                Content = FormatDialogMessageForDeleteBuildingParts(containedElements),
                DeclineButtonText = Resources.Resources.DeletePartDeclineText,
                ConfirmButtonText = Resources.Resources.DeletePartConfirmationText
            };

            var confirmationResult = false;
            DeleteBuildingPartConfirmationRequest.Raise(
                dialogConfirmation,
                cb => { confirmationResult = cb.Confirmed; });

            return confirmationResult;
        }

        /// <summary>
        /// Fills the message with six counts; ChannelRefCount counts toward the dialog threshold
        /// but is not passed to the message.
        /// </summary>
        private string FormatDialogMessageForDeleteBuildingParts(BuildingZoomOperationManager.ContainedElementCount elements)
        {
            return string.Format(
                CultureInfo.CurrentUICulture,
                Resources.Resources.DeleteBuildingPartConfimMessage,
                elements.BuildingPartCount,
                elements.DeviceCount,
                elements.AlarmComponentCount,
                elements.FunctionCount,
                elements.ComponentCount,
                elements.SubComponentCount);
        }

        /// <summary>
        /// With a parent, zooms into the parent and selects the target there; without one, zooms
        /// into the target itself.
        /// </summary>
        private void HandleNavigationEvent(TypedElementNavigationEventArg navigationEventArg)
        {
            if (navigationEventArg.Parent != null)
            {
                ZoomIn(navigationEventArg.Parent, navigationEventArg.NavigationTarget);
            }
            else
            {
                ZoomIn(navigationEventArg.NavigationTarget);
            }
        }

        /// <summary>
        /// Only selected location view models are resized; other selected items are left as they
        /// are.
        /// </summary>
        private void HandleResizeEvent(TypedElementResizeEventArg resizeEventArg)
        {
            foreach (IPositionable selectedItem in SelectedItems.OfType<ILocationViewModel>())
            {
                ((ILocationViewModel) selectedItem).ChangeTileSize(resizeEventArg.Size);
            }
        }

        /// <summary>
        /// Only the first selected structure item is renamed, even when several are selected.
        /// </summary>
        private void RenameSelectedItem()
        {
            SelectedItems.OfType<IStructureItem>().FirstOrDefault()?.RenameCommand.Execute(null);
        }

        /// <summary>
        /// Clears IsSelected on the children and on the children of child locations, then empties
        /// the shared selection. The id is looked up in the children first and then one level
        /// deeper. When the id is the level's own id, the level view model is selected as well. An
        /// empty id leaves nothing selected.
        /// </summary>
        private void SetSelectedItem(string selectedItemId)
        {
            CurrentLevelViewModel?.Children?.OfType<IStructureItem>().ForEach(si => si.IsSelected = false);
            CurrentLevelViewModel?.Children?.OfType<ILocationViewModel>().SelectMany(vm => vm.Children).OfType<IStructureItem>().ForEach(item => item.IsSelected = false);

            Clear(selectedItemProvider.SelectedItems);

            if (!string.IsNullOrEmpty(selectedItemId))
            {
                IViewModel viewModelToSelect = CurrentLevelViewModel?.Children?.OfType<IViewModel>().FirstOrDefault(item => item.Id.Id == selectedItemId) ??
                                               CurrentLevelViewModel?.Children?.OfType<ILocationViewModel>().SelectMany(vm => vm.Children).OfType<IViewModel>().FirstOrDefault(item => item.Id.Id == selectedItemId);
                if (viewModelToSelect != null)
                {
                    selectedItemProvider.AddSelectedItem(viewModelToSelect);
                    ((IStructureItem) viewModelToSelect).IsSelected = true;
                }

                if (selectedItemId.Equals(CurrentLevel?.Id?.Id) && CurrentLevelViewModel is IViewModel result)
                {
                    selectedItemProvider.AddSelectedItem(result);
                }
            }
        }

        private void RaiseStateChanged()
        {
            eventAggregator.GetEvent<BuildingZoomViewStateChangedEvent>()?.Publish();
        }

        /// <summary>
        /// For Add or Remove, the selection is kept only when every changed positionable item is a
        /// GhostItem, so adding or removing ghost tiles keeps the selection. Any other change
        /// clears the selection.
        /// </summary>
        private void SetShowHint(NotifyCollectionChangedEventArgs obj)
        {
            switch (obj.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    SetShowHint(obj.NewItems.OfType<IPositionable>().All(newItem => newItem is GhostItem));
                    break;
                case NotifyCollectionChangedAction.Remove:
                    SetShowHint(obj.OldItems.OfType<IPositionable>().All(newItem => newItem is GhostItem));
                    break;
                default:
                    SetShowHint();
                    break;
            }
        }

        /// <summary>
        /// Any structure child hides the hint. The selection is cleared unless the caller asks to
        /// keep it.
        /// </summary>
        private void SetShowHint(bool skipClearSelection = false)
        {
            if (CurrentLevelViewModel?.Children?.OfType<IStructureItem>().Any() ?? false)
            {
                ShowDropHint = false;
            }
            else
            {
                var noType = TypedElementSubTypeEnum.NoSubType;
                // With no structure items the hint appears only when the level is a location whose
                // SubType is NoSubType. Any other level, including one that is not a location,
                // compares against null and gives false.
                ShowDropHint = noType.Equals((CurrentLevelViewModel as ILocationViewModel)?.SubType);
            }

            if (!skipClearSelection)
            {
                ResetSelection();
            }
        }

        /// <summary>
        /// When the provider's SelectedItems is not an IList, the cast gives null and nothing is
        /// cleared.
        /// </summary>
        private void ResetSelection()
        {
            Clear(SelectedItems as IList);
        }

        /// <summary>
        /// The command parameter is passed to each selected device, and only devices whose
        /// ResolveWarningCommand can run are unlocked.
        /// </summary>
        private void UnlockSelectedDevices(object obj)
        {
            SelectedItems.OfType<IDeviceViewModel>().ForEach(dvm =>
            {
                if (dvm.ResolveWarningCommand.CanExecute(obj))
                {
                    dvm.ResolveWarningCommand.Execute(obj);
                }
            });
        }

        /// <summary>
        /// Runs each selected device's password command, skipping devices whose command cannot
        /// execute.
        /// </summary>
        private void ChangeDevicePassword()
        {
            SelectedItems.OfType<IDeviceViewModel>().ForEach(dvm =>
            {
                if (dvm.ChangeDevicePasswordCommand.CanExecute(null))
                {
                    dvm.ChangeDevicePasswordCommand.Execute(null);
                }
            });
        }

        /// <summary>
        /// Any exception from navigation is caught and dropped, so a failed zoom leaves the view on
        /// its current level without a message.
        /// </summary>
        private void ZoomIn(ILocationViewModel location, ILocationViewModel selectedItem = null)
        {
            try
            {
                if (selectedItem != null)
                {
                    ZoomInWithSelectedItem(location.Id, selectedItem.Id);
                }
                else
                {
                    ZoomInWithOutSelectedItem(location.Id);
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// The change observer is registered only while the level is the root. SetShowHint(true)
        /// keeps the selection, because SetSelectedItem sets it right after this call.
        /// </summary>
        private void InitializeDropHint()
        {
            if (CurrentLevel.Equals(buildingFactory.GetEntryPoint()))
            {
                // on building we have to raise the state changed ourselfes to justify the dropHint because our parent is bound to invisibility
                collectionObserverFactory.Observe(CurrentLevelViewModel?.Children)
                                         ?.OnChangeDo(SetShowHint)
                                         ?.Register(this);
            }

            SetShowHint(true);
        }

        /// <summary>
        /// The view model is rebuilt and sorted only when the new level differs from the old one by
        /// Equals. Setting the same level again keeps the existing view model and its children.
        /// </summary>
        private void Initialize(IServiceObject newLevel = null)
        {
            IServiceObject oldLevel = CurrentLevel;
            CurrentLevel = newLevel ?? GetRoot();
            if (!Equals(oldLevel, CurrentLevel))
            {
                CurrentLevelViewModel = buildingFactory.CreateViewModel(CurrentLevel);

                if (applySorting)
                {
                    ApplySorting();
                }
            }
        }

        /// <summary>
        /// The listener collection is cleared before the new level is set up. The hint is computed
        /// before the selection is applied, and a property change is raised only when the view
        /// model instance changed, not merely the selection.
        /// </summary>
        private void InternalSetLevel(IServiceObject newLevel, string selectedItemId = "")
        {
            IStructureItem oldViewModel = CurrentLevelViewModel;
            WeakEventListenerCollection.DisposeItemsAndClear();
            Initialize(newLevel);
            InitializeDropHint();
            SetSelectedItem(selectedItemId);

            if (!ReferenceEquals(oldViewModel, CurrentLevelViewModel))
            {
                RaisePropertyChanged(nameof(CurrentLevelViewModel));
            }
        }

        /// <summary>
        /// A template the location can create is always valid. Device packages, components,
        /// functions and serialized objects are valid only while the hint is hidden. Example: with
        /// the hint shown, a dragged device package is invalid, so the drop shows the warning.
        /// </summary>
        private bool IsDragItemValid(ITransferObject dragItem, ILocationViewModel locationViewModel)
        {
            return LocationCanCreateItem(dragItem, locationViewModel) || ( !ShowDropHint && (dragItem is IDevicePackageModelTransferObject || dragItem is IComponentTransferObject || dragItem is IDeviceFunctionTransferObject || dragItem is ISerializedServiceObject));
        }

        private bool LocationCanCreateItem(ITransferObject dragItem, ILocationViewModel locationViewModel)
        {
            return dragItem is ILocationViewModelTemplate template && locationViewModel.CreateCommand.CanExecute(template);
        }

        /// <summary>
        /// Tested with IsInstanceOfType against the drag info in GetCreationTargets; a match on a
        /// NoSubType location refuses every target.
        /// </summary>
        private static readonly Type[] NotDropableOnRoot =
        {
            typeof(IDeviceCatalogItemViewModel),
            typeof(IDeviceComponentViewModel),
            typeof(IDeviceSubComponentViewModel),
            typeof(IDeviceFunctionViewModel),
            typeof(IDiscoveredAlarmComponentViewModel)
        };
    }
}
