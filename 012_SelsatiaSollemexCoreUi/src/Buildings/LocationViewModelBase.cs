/*
 * A view model for one building location in the building tree. It wraps an ILocationModel and
 * re-raises the model's name, tile-size and smart-index changes as its own property changes. It
 * lazily builds a sorted preview of the child locations and acts as a drag-and-drop target.
 * CanDrop picks Create, Move or Copy for a dragged item, and ExecuteDrop carries out that choice.
 * Persistence goes through repositories taken from the repository factory, and new children are
 * created through the location service. Commands mostly publish events on the event aggregator
 * instead of acting directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Buildings.Models;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.DragDropTransferObjects;
using Selsatia.Sollemex.Core.Interfaces.Model;
using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.DragDropTransferMechanism;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Universal.Types.DragDrop;
using Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using ISmartIndexCalculator = Selsatia.Sollemex.Core.Contracts.Buildings.ISmartIndexCalculator;
using ISerializedServiceObject = Selsatia.Sollemex.Core.Contracts.ISerializedServiceObject;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Validation;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using Selsatia.Sollemex.Core.Contracts.DragDrop;

namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    /// <summary>
    /// Every persisting step opens its own repository from repositoryFactory and disposes it. The
    /// exception is Save when the caller passes a repository in, which stays open for the caller.
    /// </summary>
    [Serializable]
    public class LocationViewModelBase : ValidatableBindableBase, ILocationViewModel
    {
        private const bool DoApplySorting = true;

        /// <summary>
        /// The children are resolved lazily. Value is first forced by ChildCollection, by
        /// PreviewEnabledChildCollection or by drop handling.
        /// </summary>
        private readonly Lazy<ILocationCollection> childCollection;

        private readonly IEventAggregator eventAggregator;
        private readonly IFocusSelectionBuffer focusSelectionBuffer;

        /// <summary>
        /// This is the inverse of the hasChilds constructor argument and is fixed once set. A leaf
        /// rejects every drop, cannot add building types, cannot be opened and gets no preview
        /// collection.
        /// </summary>
        private readonly bool isLeafNode;

        private readonly ILocationService locationService;

        private readonly IProductFactory productFactory;

        private readonly IActionMessage messageProvider;

        private readonly IMoveRequestExecuter moveOperation;

        private readonly IMoveValidator moveValidator;

        private readonly IRepositoryFactory repositoryFactory;

        private readonly ISmartIndexCalculator smartIndexCalculator;

        private readonly IBuildingAndDevicesViewConfiguration viewConfiguration;

        private readonly IZoneService zoneProvider;

        /// <summary>
        /// Caches zoneProvider.GetAllZones; it is fetched on the first read of SecurityAreas and
        /// not refreshed afterwards.
        /// </summary>
        private IEnumerable<IZoneModel> allSecurityAreas;

        private IObservableCollection<IZoneModel> associatedZones;

        /// <summary>
        /// Holds the edited name. It is written back to Model.EntityName only by SaveIfValid, and
        /// it is overwritten whenever the model reports an EntityName change.
        /// </summary>
        private string name;

        private RelayCommand openCommand;

        /// <summary>
        /// Built once, on the first read of PreviewEnabledChildCollection by a non-leaf.
        /// </summary>
        private IGhostPreviewCollection previewEnabledChildCollection;

        private IZoneModel selectedSecurityArea;

        private ISmartIndex smartIndex;

        /// <summary>
        /// Keeps the tile size as last read from or written to the model; the TileSize getter
        /// refreshes it from the model on every read.
        /// </summary>
        private int tilesize;

        #region CONSTRUCTORS

        /// <summary>
        /// Stores the services, then registers observers so that changes on the view configuration
        /// and the model come back out as this view model's own notifications. Each observer is
        /// registered against this instance.
        /// </summary>
        public LocationViewModelBase(
            ILocationModel model,
            Lazy<ILocationCollection> childCollection,
            bool hasChilds,
            IActionMessage messageProvider,
            IEventAggregator eventAggregator,
            IZoneService zoneProvider,
            IBuildingAndDevicesViewConfiguration viewConfiguration,
            IMoveValidator moveValidator,
            IRepositoryFactory repositoryFactory,
            ISmartIndexCalculator smartIndexCalculator,
            IMoveRequestExecuter moveOperation,
            ILocationService locationService,
            IProductFactory productFactory,
            IFocusSelectionBuffer focusSelectionBuffer)
        {
            this.locationService = locationService;
            this.focusSelectionBuffer = focusSelectionBuffer;

            this.productFactory = productFactory;

            this.moveOperation = moveOperation;

            this.smartIndexCalculator = smartIndexCalculator;

            this.repositoryFactory = repositoryFactory;

            this.moveValidator = moveValidator;

            SymbiontCollection = new WeakEventListenerCollection();

            Model = model;

            this.messageProvider = messageProvider;

            this.eventAggregator = eventAggregator;

            this.zoneProvider = zoneProvider;

            this.viewConfiguration = viewConfiguration;

            // ShowSecurity is a Visibility derived from ShowSecurityAreas, so a change of the flag
            // must re-raise it.
            PropertyObserverFactory
                .CreateStatic(viewConfiguration, () => this.viewConfiguration.ShowSecurityAreas,
                              _ => RaisePropertyChanged(() => ShowSecurity))
                .Register(this);

            this.childCollection = childCollection;

            isLeafNode = !hasChilds;

            SelectedBuildingTypes = new List<LocationViewModelBase>();

            // A rename arriving from the model replaces any unsaved name the user has typed into
            // Name.
            PropertyObserverFactory
                .CreateStatic(Model, () => Model.EntityName, _ =>
                                                             {
                                                                 name = Model.EntityName;
                                                                 RaisePropertyChanged(() => Name);
                                                             }
                )
                .Register(this);

            // Any change of the model's tile size may flip all three size flags, so TileSize and
            // each flag are raised.
            PropertyObserverFactory
                .CreateStatic(Model, () => Model.Tilesize, _ =>
                                                           {
                                                               RaisePropertyChanged(() => TileSize);
                                                               RaisePropertyChanged(() => IsStandardTileSize);
                                                               RaisePropertyChanged(() => IsDoubleTileSize);
                                                               RaisePropertyChanged(() => IsTripleTileSize);
                                                           }
                )
                .Register(this);

            PropertyObserverFactory
                .CreateStatic(Model, () => Model.SmartIndex, _ => RaisePropertyChanged(() => SmartIndex))
                .Register(this);

            ClearMultiSelectionOnDrag = true;

            // SelectItem defaults to a no-op, so ExecuteDrop can call it without a null check;
            // owners may replace it.
            SelectItem = () =>
                         {
                         };

            IsDragSource = true;

            // Renaming only records this location's id in the shared focus-selection buffer.
            RenameCommand = new RelayCommand(_ => focusSelectionBuffer.Id = Model.Id, false);

            // Seeds the name buffer directly from the model that was passed in.
            name = model.EntityName;
        }

        #endregion

        #region EVENTS

        /// <summary>
        /// Raised through OnNotification after Create when ShowLocatableMessageOnCreateChild is
        /// set, and after a Create drop on a tiny tile.
        /// </summary>
        public event EventHandler<NotifyActionPerformedEventArgs> Notification;

        #endregion

        #region  PROPERTIES

        public string ActionMessage
        {
            get { return messageProvider.Message; }
        }

        public string BigTileContextMenu
        {
            get { return "BuildingMenu"; }
        }

        public string BigTileMenu
        {
            get { return "BuildingMenu"; }
        }

        /// <summary>
        /// A new command is built on each read. The parameter must be a string holding an integer,
        /// such as "2", or int.Parse throws. The resize event is published with the parsed value
        /// even when ChangeTileSize ignored it as out of range or unchanged.
        /// </summary>
        public ICommand ChangeSizeCommand
        {
            get
            {
                return new RelayCommand(
                    param =>
                    {
                        ChangeTileSize(int.Parse((string) param));
                        eventAggregator.GetEvent<TypedElementResizeEvent>()
                                       .Publish(new TypedElementResizeEventArg(int.Parse((string) param)));
                    }
                    , false
                    );
            }
        }

        public ILocationCollection ChildCollection
        {
            get { return childCollection.Value; }
        }

        public IGhostPreviewCollection Children
        {
            // A leaf has no previewable children, so an empty collection is returned to keep
            // bindings non-null.
            get { return PreviewableChildren ?? new GhostPreviewCollection(new SelsatiaObservableCollection<object>()); }
        }

        public bool ClearMultiSelectionOnDrag { get; set; }

        public string ContainerControlName { get; set; }

        /// <summary>
        /// Casts its parameter directly, so a parameter of any other type throws
        /// InvalidCastException; CreateCommand below uses 'as' instead.
        /// </summary>
        public ICommand CreateBuildingTypeCommand
        {
            get
            {
                return new RelayCommand(param => Create((ILocationViewModelTemplate) param),
                                        param => CanAddBuildingType((ILocationViewModelTemplate) param),
                                        false
                    );
            }
        }

        /// <summary>
        /// Because of 'as', a non-template parameter becomes null: CanExecute returns false and
        /// Create ignores it. CanDrop uses this command's CanExecute to offer Create.
        /// </summary>
        public ICommand CreateCommand
        {
            get
            {
                var relayCommand = new RelayCommand(
                    param => Create(param as ILocationViewModelTemplate),
                    param => CanAddBuildingType(param as ILocationViewModelTemplate),
                    false
                    );
                return relayCommand;
            }
        }

        public InteractionRequest<Confirmation> DeleteBuildingPartConfirmationRequest { get; private set; }

        /// <summary>
        /// Nothing is deleted here; a TypedElementDeleteEvent carrying this view model is published
        /// for a subscriber to act on.
        /// </summary>
        public ICommand DeleteElementsCommand
        {
            get
            {
                return new RelayCommand(
                    a => eventAggregator.GetEvent<TypedElementDeleteEvent>()
                                        .Publish(new TypedElementDeleteEventArg(this))
                    , false
                    );
            }
        }

        public string DeleteString
        {
            get { return Resources.Resources._Delete; }
        }

        public string DoubleSizeString
        {
            get { return Resources.Resources.DoubleSizeString; }
        }

        public string DragDropMessage
        {
            get { return Name; }
        }

        public string Icon
        {
            get { return null; }
        }

        public string BigIcon
        {
            get { return null; }
        }

        public DrawingBrush WarningIcon
        {
            get { return null; }
        }

        public int ColorCode
        {
            get { return 0; }
        }

        public bool IsDeletable
        {
            get { return true; }
        }

        public bool IsHighlighted
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool ShowTileMarker
        {
            get { return false; }
        }

        public bool ShowTileUnavailableMarker
        {
            get { return false; }
        }

        public string TileMarkerToolTipText { get; set; }

        public ICommand ChangeIconCommand { get; protected set; }

        /// <summary>
        /// Set by the building factory for a location that can hold no child locations.
        /// </summary>
        public bool IsEndOfLocationTree
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// The zones that are DCS lines; the security areas are listed by SecurityAreas.
        /// </summary>
        public IEnumerable<IZoneModel> DcsLines
        {
            // Null-conditional, so if SecurityAreas is null this returns null rather than an empty
            // sequence.
            get { return SecurityAreas?.Where(zone => zone.SubType == TypedElementSubTypeEnum.DcsLine); }
        }

        /// <summary>
        /// The first DCS line associated with this location, or null.
        /// </summary>
        public IZoneModel SelectedDcsLine
        {
            // Evaluated over the associated zones on each read, and no change notification is
            // raised for it.
            get { return AssociatedZones.FirstOrDefault(zone => zone.SubType == TypedElementSubTypeEnum.DcsLine); }
        }

        /// <summary>
        /// Returns null when the model is not a T.
        /// </summary>
        public T GetModel<T>() where T : class
        {
            return Model as T;
        }

        public IIdObject Id
        {
            get { return Model.Id; }
        }

        /// <summary>
        /// The size flags read TileSize, which is clamped to at least 1, so a model tile size of 0
        /// reads as standard size.
        /// </summary>
        public bool IsDoubleTileSize
        {
            get { return TileSize == 2; }
        }

        public bool IsDragSource { get; set; }

        public bool IsInView { get; set; }

        public bool IsLeafNode
        {
            get { return isLeafNode; }
        }

        public bool IsSelected
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool IsStandardTileSize
        {
            get { return TileSize == 1; }
        }

        public bool IsTinyTile { get; set; }

        public bool IsTripleTileSize
        {
            get { return TileSize == 3; }
        }
        
        public ILocationModel Model { get; private set; }
        
        /// <summary>
        /// Errors are cleared first, then set only when the value differs from the model's name and
        /// is null or empty. For example, with a model name "Hall", the value "" gives
        /// NameIsInvalid and "Hall2" gives no error. If the model name is itself empty, "" gives no
        /// error. SaveIfValid refuses to save while an error is set.
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                name = value;

                ErrorsContainer.ClearErrors(() => Name);

                if (Model.EntityName != value && string.IsNullOrEmpty(name))
                    ErrorsContainer.SetErrors(() => Name, new[] {Resources.Resources.NameIsInvalid});

                RaisePropertyChanged(() => Name);
            }
        }

        /// <summary>
        /// Built once and cached. The parameter is the parent, and a parent that is not an
        /// ILocationViewModel reaches the event as null. CanExecute defers to CanOpen, which
        /// depends on ContainerControlName.
        /// </summary>
        public ICommand OpenCommand
        {
            get
            {
                return openCommand ?? (openCommand = new RelayCommand(
                    parent =>
                    {
                        eventAggregator.GetEvent<TypedElementNavigationEvent>()
                                       .Publish(new TypedElementNavigationEventArg(this,
                                                                                   parent as ILocationViewModel)
                            );
                    },
                    a => CanOpen(),
                    true
                    ));
            }
        }

        public string OpenString
        {
            get { return Resources.Resources.OpenString; }
        }

        /// <summary>
        /// Reading this forces the lazy child collection and returns null for a leaf. The field is
        /// assigned before ApplySorting, which comes back here through PreviewableChildren (unless
        /// overridden), so it finds the field set and no second collection is built.
        /// </summary>
        public IGhostPreviewCollection PreviewEnabledChildCollection
        {
            get
            {
                if (previewEnabledChildCollection == null && !IsLeafNode)
                {
                    previewEnabledChildCollection = new GhostPreviewCollection(childCollection.Value);

                    ApplySorting();
                }

                return previewEnabledChildCollection;
            }
        }

        /// <summary>
        /// A subclass may substitute another collection; both ApplySorting and Children read
        /// through this property.
        /// </summary>
        public virtual IGhostPreviewCollection PreviewableChildren
        {
            get { return PreviewEnabledChildCollection; }
        }

        public ICommand RenameCommand { get; private set; }

        public string RenameString
        {
            get { return Resources.Resources._Rename; }
        }

        public ICommand ResolveWarningCommand
        {
            get { return null; }
        }

        /// <summary>
        ///     Helps update the building navigation menu when opening a building / moving upwards in building hierarchie.
        /// </summary>
        public double ScrollPosition
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        /// <summary>
        /// If GetAllZones returns null, the ?? retries the fetch on the next read.
        /// </summary>
        public IEnumerable<IZoneModel> SecurityAreas
        {
            get 
            {
                return allSecurityAreas ??
                       (allSecurityAreas = zoneProvider.GetAllZones<IZoneModel>());
            }
        }

        public Action SelectItem { get; set; }

        public IList<LocationViewModelBase>
            SelectedBuildingTypes { get; set; }

        /// <summary>
        /// On first access the first associated zone is picked. AssociatedZones is then watched
        /// through a weak collection-changed symbiosis tied to this instance, so later changes
        /// recompute the selection.
        /// </summary>
        public IZoneModel SelectedSecurityArea
        {
            get
            {
                if (selectedSecurityArea == null)
                {
                    CalculateSelectedSecurityArea();

                    new WeakCollectionChangedHandlerSymbiosisFactory()
                        .Observe(AssociatedZones)
                        .OnChangeDo(_ => CalculateSelectedSecurityArea())
                        .CreateSymbiosis(this);
                }

                return selectedSecurityArea;
            }
        }

        private IObservableCollection<IZoneModel> AssociatedZones
        {
            get
            {
                return associatedZones ??
                       (associatedZones = zoneProvider.GetAssociatedZones<IZoneModel>(Model));
            }
        }

        /// <summary>
        /// A new command that can never execute is returned on each read.
        /// </summary>
        public ICommand ShowDetailsCommand
        {
            get
            {
                return new RelayCommand(ignore => {}, ignore => false, false);
            }
        }

        public bool ShowLocatableMessageOnCreateChild { get; set; }

        public bool ShowPastedLabelCommon { get; set; }

        public bool ShowPastedLabelError { get; private set; }

        public Visibility ShowSecurity
        {
            get { return viewConfiguration.ShowSecurityAreas ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool ShowWarningIcon
        {
            get { return false; }
        }

        public ISmartIndex SmartIndex
        {
            // Created once. Reads and writes go through Model.SmartIndex, so SetNewIndex on it
            // changes the model itself.
            get { return smartIndex ?? (smartIndex = new SmartIndex(() => Model.SmartIndex, newValue => Model.SmartIndex = newValue)); }
        }

        public string StandardSizeString
        {
            get { return Resources.Resources.StandardSizeString; }
        }

        public TypedElementSubTypeEnum SubType
        {
            get { return Model.SubType; }
            set { Model.SubType = value; }
        }

        public WeakEventListenerCollection SymbiontCollection { get; private set; }

        /// <summary>
        /// Each read refreshes the field from the model, clamped to at least 1: a model value of 0
        /// reads as 1. The setter compares against that field and does not raise the size flags;
        /// ChangeTileSize does both a read first and the flag raising.
        /// </summary>
        public int TileSize
        {
            get
            {
                tilesize = Math.Max(Model.Tilesize, 1);

                return tilesize;
            }
            set
            {
                if (tilesize != value)
                {
                    tilesize = value;
                    Model.Tilesize = tilesize;
                    RaisePropertyChanged(() => TileSize);
                }
            }
        }

        public string TinyTileContextMenu
        {
            get { return "BuildingMenu"; }
        }

        public string ToolTipString
        {
            get { return Resources.Resources.TooltipBuildingZoomMenu; }
        }

        public string TripleSizeString
        {
            get { return Resources.Resources.TripleSizeString; }
        }

        public TypedElementTypeEnum Type
        {
            get { return Model.Type; }
            set { Model.Type = value; }
        }

        public UiTypeEnum UiType
        {
            get { return Model.UiType; }
            set { Model.UiType = value; }
        }

        #endregion

        #region IDropTarget

        /// <summary>
        /// Decides which operation is offered while an item is dragged over this location. Only a
        /// request of None is evaluated; any other request, or any drop on a leaf, yields None.
        /// Serialized locations yield Move or Copy, and templates yield Create.
        /// </summary>
        public DragDropOperations CanDrop(IDragDropOperationArgs operationRequest)
        {
            var result = DragDropOperations.None;

            if (IsLeafNode)
                return result;

            switch (operationRequest.Request)
            {
                case DragDropOperations.None:
                    {
                        var localTransfer = operationRequest.DragItem as ISerializedServiceObject;

                        if (localTransfer != null)
                        {

                            // Dropping a location onto itself offers nothing.
                            if (Id.Equals(localTransfer.Id))
                                result = DragDropOperations.None;
                            else
                            {
                                // A hit here means the item is already a child, so the drop can
                                // only reorder it.
                                var draggedItem = ChildCollection[localTransfer.Id];

                                if (draggedItem != null)
                                {
                                    // A neighbour with the same SmartIndex counts as the same
                                    // place. For example, an item with index 5 dropped where the
                                    // predecessor has index 5 offers None.
                                    if (!IsOnSamePosition(draggedItem,
                                                          operationRequest.Predecessor as IPositionable,
                                                          operationRequest.Successor as IPositionable))
                                    {
                                        result = DragDropOperations.Move;
                                    }

                                }
                                else
                                {
                                    using (var repository = repositoryFactory.CreateRepository())
                                    {
                                        // If GetById yields null, CanAddBuildingType returns false
                                        // and the result stays None.
                                        var location = repository.GetById<ILocationModel>(localTransfer.Id);

                                        // A foreign location is accepted only if its subtype may
                                        // be placed under this one. It must also pass the project
                                        // and recursive-hierarchy checks of the move validator, in
                                        // that order. The first failing check leaves the result at
                                        // None.
                                        if (CanAddBuildingType(location))
                                        {
                                            if (!moveValidator.ValidateInvolvedProjects(location.Id,
                                                                                        ChildCollection.Models.SynchronizedSource.Id)
                                                )
                                                result = DragDropOperations.None;
                                            else if (!moveValidator.ValidateRecursiveHierarchy(location.Id,
                                                                                               ChildCollection.Models.SynchronizedSource.Id)
                                                )
                                                result = DragDropOperations.None;
                                            else
                                            {
                                                result = DragDropOperations.Copy;
                                            }

                                        }
                                    }

                                    // Returns from inside the using block, so the repository is
                                    // disposed before leaving; the value is the same as falling
                                    // through.
                                    return result;
                                }
                            }
                        }
                        else
                        {
                            // Anything that is not a serialized service object is tried as a
                            // location template.
                            var templateModel = operationRequest.DragItem as ILocationViewModelTemplate;

                            if (templateModel != null && CreateCommand.CanExecute(templateModel))
                                result = DragDropOperations.Create;
                        }
                    }
                    break;
            }

            return result;
        }

        #endregion

        #region ILocationViewModel

        /// <summary>
        /// Only 1 to 3 are accepted; other values and the current size are ignored without error.
        /// Only flags that can change are raised: going from 1 to 3 raises IsStandardTileSize and
        /// IsTripleTileSize but not IsDoubleTileSize.
        /// </summary>
        public void ChangeTileSize(int value)
        {
            var oldTileSizeValue = TileSize;

            if (value >= 1 && value <= 3 && oldTileSizeValue != value)
            {
                TileSize = value;
                if (oldTileSizeValue == 1 || value == 1) RaisePropertyChanged(() => IsStandardTileSize);
                if (oldTileSizeValue == 2 || value == 2) RaisePropertyChanged(() => IsDoubleTileSize);
                if (oldTileSizeValue == 3 || value == 3) RaisePropertyChanged(() => IsTripleTileSize);
            }
        }

        /// <summary>
        /// The drag payload carries this location's Id and the runtime type name; drop handling
        /// finds the item again by that Id.
        /// </summary>
        public ITransferObject CreateTransferObject()
        {
            return
                new SerializedServiceObject(Id, GetType().Name);
        }

        /// <summary>
        /// The action message is set and published only when withActionMessage is true and a
        /// message provider exists. ExecuteDrop calls this without the flag.
        /// </summary>
        public IIdObject CreateTypedElement(ILocationViewModelTemplate buildingTemplate, bool withActionMessage = false)
        {
            ILocationModel building;

            if (messageProvider != null)
            {
                if (withActionMessage)
                {
                    messageProvider.SetMessage(buildingTemplate.ModelTemplate);
                    eventAggregator.GetEvent<SetInfoMessageEvent>()
                                   .Publish(
                                       new SetInfoMessageEventArgs(messageProvider.Message, InfoMessageEventLevel.Info));
                }
            }

            using (var repository = repositoryFactory.CreateRepository())
            {
                // The template's model becomes the new location under this model; its id is
                // returned so callers can select it.
                locationService.CreateLocation(buildingTemplate.ModelTemplate, Model, repository);
                building = buildingTemplate.ModelTemplate;
            }

            return building.Id;
        }

        /// <summary>
        /// Reading PreviewEnabledChildCollection here builds and sorts the collection if it did not
        /// exist yet, and then detaches it; a leaf yields null and is skipped.
        /// </summary>
        public void Detach()
        {
            if (PreviewEnabledChildCollection != null)
            {
                PreviewEnabledChildCollection.Detach();
            }
        }

        /// <summary>
        /// Carries out the operation that CanDrop chose. All work is done synchronously and a
        /// completed task is returned. Requests other than Create, Move and Copy do nothing.
        /// </summary>
        public System.Threading.Tasks.Task ExecuteDrop(IDragDropOperationArgs operation)
        {
            switch (operation.Request)
            {
                case DragDropOperations.Create:

                    {
                        var buildingTemplateViewModel = operation.DragItem as ILocationViewModelTemplate;

                        if (buildingTemplateViewModel != null)
                        {

                            IPositionable indexPriorPosition = operation.Predecessor as IPositionable;

                            // With neither neighbour given, the new item is placed after the child
                            // with the highest SmartIndex. With no children, that is null as well.
                            if (indexPriorPosition == null && operation.Successor == null)
                                indexPriorPosition = ItemWithMaxSmartIndex();

                            // The index is written into the template's model before creation, so
                            // the created location takes that position.
                            var smartIndex = new SmartIndex(
                                () => buildingTemplateViewModel.ModelTemplate.SmartIndex,
                                newValue => buildingTemplateViewModel.ModelTemplate.SmartIndex = newValue);

                                smartIndex
                                .SetNewIndex(indexPriorPosition, operation.Successor as IPositionable);

                            var locationId = CreateTypedElement(buildingTemplateViewModel);

                            if (locationId != null)
                                focusSelectionBuffer.Id = locationId;


                            SelectItem();

                            // Tiny tiles also get the action message and an Insert notification.
                            if (IsTinyTile)
                            {
                                SetActionMessage(operation.DragItem as ILocationViewModelTemplate);
                                OnNotification(
                                    new NotifyActionPerformedEventArgs(NotifyActionPerformedEventArgs.ActionNameEnum.Insert)
                                    );
                            }
                        }
                    }
                    break;
                case DragDropOperations.Move:
                    {
                        var transferMechanism = operation.DragItem as ISerializedServiceObject;

                        if (transferMechanism != null)
                        {
                            var location =
                                ChildCollection[transferMechanism.Id];

                            if (location != null)
                            {
                                var predecessor = operation.Predecessor as IPositionable;
                                var successor = operation.Successor as IPositionable;

                                // Only the moved item's SmartIndex changes and only its model is
                                // saved; its siblings keep their indexes.
                                location.SmartIndex.SetNewIndex(predecessor, successor);

                                using (var repository = repositoryFactory.CreateRepository())
                                {
                                    repository.UpdateAndSave(location.Model);
                                }
                            }
                        }
                    }
                    break;
                case DragDropOperations.Copy:
                    {
                        var transferMechanism = operation.DragItem as ISerializedServiceObject;
                        if (transferMechanism != null)
                        {
                            IPositionable indexPriorPosition = operation.Predecessor as IPositionable;

                            if (indexPriorPosition == null && operation.Successor == null)
                                indexPriorPosition = ItemWithMaxSmartIndex();

                            using (var repository = repositoryFactory.CreateRepository())
                            {
                                var building = repository.GetById<IServiceObject>(transferMechanism.Id);

                                // The sort value is computed from the fetched object and its
                                // neighbours. The move executer then places that object, by its
                                // id, under ChildCollection.Id with this value.
                                var sortValue = smartIndexCalculator.Execute(building, indexPriorPosition,
                                                                             operation.Successor as IPositionable
                                    );

                                moveOperation.Execute(transferMechanism.Id,
                                                      sortValue,
                                                      ChildCollection.Id);
                            }
                        }

                        // Runs even when the drag item was not a serialized service object.
                        SelectItem();
                    }
                    break;
            }

            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// The product factory creates the product in this location; no neighbouring indexes are
        /// given.
        /// </summary>
        public virtual System.Threading.Tasks.Task<IServiceObject> CreateProduct(object product, IDictionary<string, string> properties, IIdObject physicalDeviceId = null)
        {
            return productFactory.Create(product, properties, null, null, Model, physicalDeviceId);
        }

        /// <summary>
        /// PropertyChanged for ActionMessage is raised only when the provider then holds a non-null
        /// message.
        /// </summary>
        public void SetActionMessage(string resourceName, IBuildingTileViewItemContainer target)
        {
            messageProvider.SetMessage(resourceName, target, true);
            if (ActionMessage != null)
            {
                RaisePropertyChanged(() => ActionMessage);
            }
        }

        /// <summary>
        /// Filters the children to locations of the given subtype.
        /// </summary>
        public IEnumerable<ILocationViewModel> GetChildLocations(TypedElementSubTypeEnum locationType)
        {
            return ChildCollection.Where(
                te => te.Type == TypedElementTypeEnum.Location && te.SubType == locationType);
        }

        /// <summary>
        /// The delegate is copied to a local first, so an unsubscribe between the null check and
        /// the call cannot make it null.
        /// </summary>
        public void OnNotification(NotifyActionPerformedEventArgs e)
        {
            var handler = Notification;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Without a repository, one is created and disposed here, while a passed-in repository is
        /// left open for the caller. In both cases nothing is written while Name has errors.
        /// </summary>
        public void Save(IRepository repository = null)
        {
            if (repository == null)
            {
                using (repository = repositoryFactory.CreateRepository())
                    SaveIfValid(repository);
            }
            else
            {
                SaveIfValid(repository);
            }
        }

        #endregion

        #region METHODS
        public override string ToString()
        {
            return name ?? GetType().ToString();
        }

        /// <summary>
        /// Sorts the default WPF collection view of the previewable children by SmartIndex,
        /// ascending, and bindings using that view see the order. Each call adds another
        /// SortDescription; it is called when the preview collection is first built.
        /// </summary>
        private void ApplySorting()
        {
            var view = CollectionViewSource.GetDefaultView(PreviewableChildren);

            view.SortDescriptions.Add(new SortDescription("SmartIndex", ListSortDirection.Ascending));
        }

        /// <summary>
        /// Change notification is raised only when a zone is found, so a zone list that has become
        /// empty leaves the old value in place without a notification.
        /// </summary>
        private void CalculateSelectedSecurityArea()
        {
            selectedSecurityArea = AssociatedZones.FirstOrDefault();
            if (selectedSecurityArea != null)
                RaisePropertyChanged(() => SelectedSecurityArea);
        }

        private bool CanAddBuildingType(ILocationViewModelTemplate buildingTemplateViewModel)
        {
            return CanAddBuildingType(buildingTemplateViewModel?.ModelTemplate);
        }

        /// <summary>
        /// LocationSubTypeChecker decides whether a child of the given subtype may sit under this
        /// location's subtype. Leaves and null input fail.
        /// </summary>
        private bool CanAddBuildingType(ITypedElementModel locationViewModel)
        {
            return (!IsLeafNode) &&
                   locationViewModel != null && LocationSubTypeChecker.IsValid(SubType, locationViewModel.SubType);
        }

        private bool CanContainDevices()
        {
            return SubType.CanContainDevices();
        }

        private bool CanContainsTypeElements()
        {
            return SubType.CanContainsTypeElements();
        }

        /// <summary>
        /// The container names are compared exactly and case-sensitively. In the building tile
        /// container, only locations that cannot contain devices open. In the devices container, a
        /// location opens if it can contain devices or type elements, or already has children. Any
        /// other container name, including null, lets every non-leaf open.
        /// </summary>
        private bool CanOpen()
        {
            if (IsLeafNode)
                return false;
            if (ContainerControlName == "usercontrolbuildingtilecontainer")
                return !CanContainDevices();
            if (ContainerControlName == "knxdevicescontainer")
                return (CanContainDevices() || ChildCollection.Any() || CanContainsTypeElements());
            return true;
        }

        /// <summary>
        /// Null templates are ignored. The message and Create notification follow only when
        /// ShowLocatableMessageOnCreateChild is set.
        /// </summary>
        private void Create(ILocationViewModelTemplate template)
        {
            if (template != null)
            {
                CreateTypedElement(template);

                if (ShowLocatableMessageOnCreateChild)
                {
                    SetActionMessage(template);
                    OnNotification(
                        new NotifyActionPerformedEventArgs(NotifyActionPerformedEventArgs.ActionNameEnum.Create)
                        );
                }
            }
        }

        /// <summary>
        /// Only SmartIndex equality with either neighbour counts. For example, indexes of 3 and 7
        /// around a dragged item at 5 return false, so Move is offered.
        /// </summary>
        private bool IsOnSamePosition(IPositionable dragItem, IPositionable predecessor, IPositionable sucessor)
        {
            if (predecessor != null)
            {
                if (predecessor.SmartIndex == dragItem.SmartIndex)
                    return true;
            }

            if (sucessor != null)
            {
                if (sucessor.SmartIndex == dragItem.SmartIndex)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns null when there are no children. SingleOrDefault throws if two children share
        /// the highest SmartIndex. The maximum is recomputed for each item examined.
        /// </summary>
        private ILocationViewModel ItemWithMaxSmartIndex()
        {
            return ChildCollection.SingleOrDefault(item =>
                                                   item.SmartIndex ==
                                                   ChildCollection.Max(max => max.SmartIndex));
        }

        /// <summary>
        /// This is the only place where the edited name is copied into the model before saving.
        /// </summary>
        private void SaveIfValid(IRepository repository)
        {
            if (!HasErrors)
            {
                Model.EntityName = Name;
                repository.UpdateAndSave(Model);
            }
        }

        /// <summary>
        /// Sets the message from the template's model and raises ActionMessage only when the
        /// resulting message is non-null.
        /// </summary>
        private void SetActionMessage(ILocationViewModelTemplate template)
        {
            messageProvider.SetMessage(template.ModelTemplate);
            if (ActionMessage != null)
                RaisePropertyChanged(() => ActionMessage);
        }
        #endregion
    }
}
