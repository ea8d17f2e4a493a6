/*
 * Backs a component tile in the structure view. It accepts dropped serialized service objects and
 * turns them into reorder or structural-move jobs inside this component. CanDrop judges the whole
 * drag set at once through the reorder service and only ever offers Reorder or None. ExecuteDrop
 * re-checks each item on its own and collects one reposition request per accepted item. It then
 * hands the requests to the position handler between the drop's neighbouring smart indices, and
 * shows a move message for Move drops. The explicit IStructureItem and INotifyActionPerformed
 * members only forward to the base class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Prism.Regions;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.ViewModel;
using Selsatia.Sollemex.Core.Ui.Buildings;
using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;
using Selsatia.Sollemex.Core.Ui.Interfaces.Components;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Universal.Types.DragDrop;
using Selsatia.Sollemex.Core.Ui.Components;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Core.Ui.Components
{
    public class ComponentTileViewModel : ComponentTileViewModelBase<IComponentModel>, IComponentTileViewModel
    {
        /// <summary>
        /// Used by ExecuteDrop to log drop requests it does not act on.
        /// </summary>
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(ComponentTileViewModel));

        /// <summary>
        /// Decides ReOrder or UneligibleForReOrder against this component's ordered children; it is
        /// asked once for the whole set in CanDrop and again per item in ExecuteDrop.
        /// </summary>
        private readonly IReOrderService orderService;
        /// <summary>
        /// Its MultiselectDropInProgress flag is set to true while a move or reorder is being
        /// applied and reset to false afterwards.
        /// </summary>
        private readonly IDragDropObserver dragDropObserver;
        /// <summary>
        /// Receives the collected reposition requests together with the predecessor and successor
        /// smart indices and this tile's model.
        /// </summary>
        private readonly IChangePositionHandler changePositionHandler;
        private readonly IMouseCursorFactory mouseCursorFactory;
        /// <summary>
        /// Builds one reposition request per accepted item, tagged Reorder or Move, with this
        /// tile's Id as the target.
        /// </summary>
        private readonly IRepositionJobFactory repositionJobFactory;
        /// <summary>
        /// Consulted only for items the reorder service rejects as UneligibleForReOrder.
        /// </summary>
        private readonly IStructuralMoveService structuralMoveService;

        public ComponentTileViewModel(
            IComponentModel model,
            IActionMessage messageProvider,
            INavigationRequestPerformer navigationRequestPerformer,
            IFocusSelectionBuffer selectionBuffer,
            IVisualizationIconResolver visualizationIconResolver,
            IComponentChildCollectionResolver componentChildCollectionResolver,
            IComponentService componentService,
            IReOrderService orderService,
            IDragDropObserver dragDropObserver,
            IChangePositionHandler changePositionHandler,
            IMouseCursorFactory mouseCursorFactory,
            IRepositionJobFactory repositionJobFactory,
            IStructuralMoveService structuralMoveService,
            ITransferObjectFactory transferObjectFactory,
            IRegionManager regionManager,
            Func<ErrorsContainer<string>, IEntityModel, string, Action<IRepository>, IGenericRenameEntityHandler> genericRenameEntityHandlerCreator,
            IBuildingZoomViewLeafNavigator openLeafView,
            ICurrentProjectProvider currentProjectProvider)
            : base(model, messageProvider, navigationRequestPerformer, selectionBuffer, visualizationIconResolver, componentChildCollectionResolver, componentService,
                transferObjectFactory, regionManager, genericRenameEntityHandlerCreator, openLeafView)
        {
            // The sidebar is chosen once, from the project open at construction time; it is not
            // re-evaluated if the project changes later.
            SidebarViewName = currentProjectProvider.GetCurrentOpenedProject().SyriTro ? ViewNames.SyriTroComponentSidebarView : ViewNames.ComponentSideBarView;

            this.orderService = orderService;
            this.dragDropObserver = dragDropObserver;
            this.changePositionHandler = changePositionHandler;
            this.mouseCursorFactory = mouseCursorFactory;
            this.repositionJobFactory = repositionJobFactory;
            this.structuralMoveService = structuralMoveService;

            // Instance or subInstance create not on component

            this.CreateCommand = new RelayCommand(
                ignore => { }, CanCreate);
        }

        /// <summary>
        /// This member and those below implement IStructureItem explicitly by forwarding to the
        /// base class, so reads and writes through the interface hit the same state as the base
        /// properties.
        /// </summary>
        bool IStructureItem.IsSelected
        {
            get { return base.IsSelected; }
            set { base.IsSelected = value; }
        }

        string IStructureItem.TinyTileContextMenu
        {
            get { return base.TinyTileContextMenu; }
        }

        string IStructureItem.BigTileContextMenu
        {
            get { return base.BigTileContextMenu; }
        }

        string IStructureItem.BigTileMenu
        {
            get { return base.BigTileMenu; }
        }

        string IStructureItem.ContainerControlName
        {
            get { return base.ContainerControlName; }
            set { base.ContainerControlName = value; }
        }

        bool IStructureItem.IsDragSource
        {
            get { return base.IsDragSource; }
            set { base.IsDragSource = value; }
        }

        bool IStructureItem.ShowTileUnavailableMarker
        {
            get { return base.ShowTileUnavailableMarker; }
        }

        bool IStructureItem.ShowTileMarker
        {
            get { return base.ShowTileMarker; }
        }

        string IStructureItem.TileMarkerToolTipText
        {
            get { return base.TileMarkerToolTipText; }
        }

        bool IStructureItem.ClearMultiSelectionOnDrag
        {
            get { return base.ClearMultiSelectionOnDrag; }
            set { base.ClearMultiSelectionOnDrag = value; }
        }

        ICommand IStructureItem.OpenCommand
        {
            get { return base.OpenCommand; }
        }

        ICommand IStructureItem.RenameCommand
        {
            get { return base.RenameCommand; }
        }

        ICommand IStructureItem.ShowDetailsCommand
        {
            get { return base.ShowDetailsCommand; }
        }

        bool IStructureItem.IsInView
        {
            get { return base.IsInView; }
            set { base.IsInView = value; }
        }

        bool IStructureItem.IsTinyTile
        {
            get { return base.IsTinyTile; }
            set { base.IsTinyTile = value; }
        }

        string IStructureItem.Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        bool IStructureItem.IsHighlighted
        {
            get { return base.IsHighlighted; }
            set { base.IsHighlighted = value; }
        }

        ICommand IStructureItem.ResolveWarningCommand
        {
            get { return base.ResolveWarningCommand; }
        }

        bool IStructureItem.IsDeletable
        {
            get { return base.IsDeletable; }
        }

        /// <summary>
        /// Handlers added through the interface are attached to the base event, so OnNotification
        /// reaches them whichever way they subscribed.
        /// </summary>
        event EventHandler<NotifyActionPerformedEventArgs> INotifyActionPerformed.Notification
        {
            add { base.Notification += value; }
            remove { base.Notification -= value; }
        }

        /// <summary>
        /// Forwards to the base OnNotification, which raises the shared Notification event.
        /// </summary>
        void INotifyActionPerformed.OnNotification(NotifyActionPerformedEventArgs e)
        {
            base.OnNotification(e);
        }

        /// <summary>
        /// Reorder is offered only if every dragged item is an ISerializedServiceObject and the set
        /// as a whole evaluates to ReOrder; every other result gives None, so Move is never offered
        /// here. An empty DragItems passes All and is evaluated as an empty array.
        /// </summary>
        public DragDropOperations CanDrop(IDragDropOperationArgs operationRequest)
        {
            if (operationRequest.DragItems.All(i => i is ISerializedServiceObject))
            {
                var result = EvaluateReorder(operationRequest);
                switch (result)
                {
                    case ReOrderService.Result.ReOrder:
                        return DragDropOperations.Reorder;
                }
            }
            return DragDropOperations.None;
        }

        /// <summary>
        /// Passes the ordered children and the smart indices of the drop's neighbours, with all
        /// dragged items checked together.
        /// </summary>
        private ReOrderService.Result EvaluateReorder(IDragDropOperationArgs operationRequest)
        {
            return this.orderService.CanReOrder(ChildItems.OfType<IOrderedModel>(), operationRequest.GetPredecessorSmartIndex(), operationRequest.GetSucessorSmartIndex(), operationRequest.GetDragItems<ISerializedServiceObject>().ToArray());
        }

        /// <summary>
        /// With null DragItems nothing is repositioned and only the base drop runs.
        /// </summary>
        public override System.Threading.Tasks.Task ExecuteDrop(IDragDropOperationArgs operation)
        {
            if (operation.DragItems != null)
            {
                ISmartIndex previousSmartIndex = operation.GetPredecessorSmartIndex();
                ISmartIndex nextSmartIndex = operation.GetSucessorSmartIndex();

                // With no neighbour on either side, the drop is placed after the last child: e.g.
                // children at smart indices 1, 2 and 5 give a predecessor of 5 and a null
                // successor.
                if (previousSmartIndex == null && nextSmartIndex == null)
                {
                    previousSmartIndex = GetLastSmartIndex();
                }

                switch (operation.Request)
                {
                    case DragDropOperations.Move:
                    case DragDropOperations.Reorder:

                        // The object from the cursor factory lives for this block and is disposed
                        // when it ends, including on exception.
                        using (this.mouseCursorFactory.Create())
                        {
                            this.dragDropObserver.MultiselectDropInProgress = true;

                            // ToList forces the lazy iterator, so every CanReOrder and CanMove
                            // check runs before any position changes.
                            var repositionRequests = this.GetListOfRepositionActionsInComponent(operation).ToList();
                            this.changePositionHandler.ApplyNewPositions(repositionRequests, previousSmartIndex, nextSmartIndex, Model);

                            // Only Move drops produce an action message; Reorder drops change
                            // positions silently.
                            if (operation.Request.Equals(DragDropOperations.Move))
                            {
                                this.SetMoveActionMessage(operation.GetDragItems<ITransferObject>());
                            }

                            this.dragDropObserver.MultiselectDropInProgress = false;
                        }

                        break;

                    case DragDropOperations.Duplicate:

                        Log.Debug("ComponentTileViewModel duplicate still not implemented!");

                        break;

                    default:

                        Log.Debug($"Drop operation {operation.Request} not implemented on ComponentTileViewModel!");

                        break;
                }
            }

            // The base drop logic always runs, including after a handled move or reorder, and its
            // task is returned.
            return base.ExecuteDrop(operation);
        }

        /// <summary>
        /// Takes the largest smart index among the positionable children; with no such children,
        /// Max over a reference type yields null.
        /// </summary>
        private ISmartIndex GetLastSmartIndex()
        {
            return ChildItems.OfType<IPositionable>().Max(pos => pos.SmartIndex);
        }

        /// <summary>
        /// Each item is checked alone, unlike CanDrop. For example, with A reorderable, B rejected
        /// but movable, and C rejected and not movable, the result is a Reorder job for A and a
        /// Move job for B, while C is skipped. Items that are not ISerializedEntity never yield a
        /// job.
        /// </summary>
        private IEnumerable<IRepositionRequest> GetListOfRepositionActionsInComponent(IDragDropOperationArgs operation)
        {
            foreach (ISerializedServiceObject serviceObject in operation.GetDragItems<ISerializedServiceObject>())
            {
                var reorderResult = this.orderService.CanReOrder(ChildItems.OfType<IOrderedModel>(), operation.GetPredecessorSmartIndex(), operation.GetSucessorSmartIndex(), serviceObject);

                if (reorderResult == ReOrderService.Result.ReOrder)
                {
                    if (serviceObject is ISerializedEntity)
                    {
                        // The job uses the ContainsSubComponents relation with this component's Id
                        // as the parent.
                        yield return this.repositionJobFactory.Create(DragDropOperations.Reorder, (ISerializedEntity)serviceObject, QualifiedNames.ContainsSubComponents, this.Id);
                    }
                }
                else
                {
                    // A structural move is tried only when the item cannot be reordered, is an
                    // entity, and the move service reports Move for this component as target.
                    // Any other result skips the item.
                    if (reorderResult == ReOrderService.Result.UneligibleForReOrder && serviceObject is ISerializedEntity && this.structuralMoveService.CanMove(this.Id, ((IServiceObject)serviceObject).Id) == StructuralMoveService.Result.Move)
                    {
                        yield return this.repositionJobFactory.Create(DragDropOperations.Move, (ISerializedEntity)serviceObject, QualifiedNames.ContainsSubComponents, this.Id);
                    }
                }
            }
        }

        public System.Threading.Tasks.Task<IServiceObject> CreateProduct(object product, IDictionary<string, string> properties, IIdObject physicalDeviceId = null)
        {
            return null;
        }

        private bool CanCreate(object obj)
        {
            return false;
        }

        /// <summary>
        /// Sets the message by resource name; PropertyChanged is raised only when ActionMessage is
        /// non-null afterwards.
        /// </summary>
        private void SetActionMessage(string name)
        {
            this.MessageProvider.SetMessage(name, null, true);
            if (ActionMessage != null)
            {
                this.RaisePropertyChanged(() => ActionMessage);
            }
        }

        /// <summary>
        /// The target argument is ignored; only the resource name is used.
        /// </summary>
        public void SetActionMessage(string resourceName, IBuildingTileViewItemContainer target)
        {
            this.SetActionMessage(resourceName);
        }

        /// <summary>
        /// Only tiny tiles get the transfer-object message and the DeepMove notification; for any
        /// tile, a non-null ActionMessage is re-announced to bindings.
        /// </summary>
        private void SetMoveActionMessage(IEnumerable<ITransferObject> transferObjects)
        {
            if (this.IsTinyTile)
            {
                this.MessageProvider.SetMessage(transferObjects, this);
                this.OnNotification(new NotifyActionPerformedEventArgs(NotifyActionPerformedEventArgs.ActionNameEnum.DeepMove));
            }

            if (this.ActionMessage != null)
            {
                this.RaisePropertyChanged(() => ActionMessage);
            }
        }
    }
}
