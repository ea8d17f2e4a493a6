/*
 * Adds drag-and-drop to a WPF element as an attached behavior that can act as a drag source, a
 * drop target, or both. As a source, it records the mouse-down point and builds a list of
 * ITransferObject from SelectedItems or the element's DataContext, then starts DoDragDrop once the
 * pointer passes the system drag threshold. As a target, it asks the IDropTarget view model
 * through CanDrop which operation fits the raster slot under the pointer, turns that into the
 * cursor effect, and on drop passes the operation, the transfer objects and the neighbouring
 * IPositionable items to ExecuteDrop. When GhostHandling is on, three Mealy state machines work
 * together: location (over or outside, with a 100 ms grace period after leaving), scope (inside
 * this control or not), and ghost (a placeholder added to the target collection after 130 ms and
 * removed again). The fields index, linkedListNode and supportedOperation carry state from
 * DragOver to Drop, so the event order DragEnter, DragOver, Drop matters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Shapes;
using Telerik.Windows.Controls.GridView;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Interactivity.RePositioning;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Statemachine;
using Selsatia.Sollemex.Universal.Types.DragDrop;
using Microsoft.Practices.ServiceLocation;
using System.Windows.Interactivity;
using System.Xaml;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Interactivity
{
    public class DragDropBehavior : Behavior<UIElement>
    {
        public static readonly DependencyProperty DropCommandProperty =
            DependencyProperty.Register("DropCommand", typeof(ICommand), typeof(DragDropBehavior));

        /// <summary>
        /// Read only in OnAttached, so changing it after the behavior is attached neither adds nor
        /// removes the source handlers.
        /// </summary>
        public static readonly DependencyProperty IsDragSourceProperty =
            DependencyProperty.Register("IsDragSource", typeof(bool), typeof(DragDropBehavior), new PropertyMetadata(false));

        public static readonly DependencyProperty ItemsControlFromStyleProperty =
            DependencyProperty.Register("ItemsControlFromStyle", typeof(ItemsControl), typeof(DragDropBehavior));

        /// <summary>
        /// The change callback wires up the drop target the first time a control is assigned,
        /// because DropTarget returns null until AssignedControl exists.
        /// </summary>
        public static readonly DependencyProperty AssignedControlProperty =
            DependencyProperty.Register("AssignedControl", typeof(Control), typeof(DragDropBehavior), new PropertyMetadata(AssignedControlChanged));

        /// <summary>
        /// When non-null, this collection takes precedence over the element's DataContext in
        /// SetDragData, even when it is empty; an empty collection yields an empty transfer list.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register("SelectedItems", typeof(ObservableCollection<object>), typeof(DragDropBehavior));

        /// <summary>
        /// Defaults to true. The mouse-move handler rewrites it whenever the pointer is inside a
        /// RadGridView: false over a TextBox, true anywhere else in the grid.
        /// </summary>
        public static readonly DependencyProperty DragReadyProperty =
            DependencyProperty.Register("DragReady", typeof(bool), typeof(DragDropBehavior), new PropertyMetadata(true));

        /// <summary>
        /// Consulted only by IsSenderMe, and only when AssignedControl is a TreeViewItem and
        /// CheckItIsMe is true.
        /// </summary>
        public static readonly DependencyProperty ItIsMeProperty =
            DependencyProperty.Register("ItIsMe", typeof(bool), typeof(DragDropBehavior), new PropertyMetadata(false));

        /// <summary>
        /// Also gates the mouse-move handler: when true, a move is ignored unless
        /// IsSenderMe(AssignedControl) passes.
        /// </summary>
        public static readonly DependencyProperty CheckItIsMeProperty =
            DependencyProperty.Register("CheckItIsMe", typeof(bool), typeof(DragDropBehavior), new PropertyMetadata(false));

        /// <summary>
        /// Milliseconds a thread-pool thread sleeps before the Delay state times out and the ghost
        /// is added.
        /// </summary>
        private const int GhostDelay = 130;

        /// <summary>
        /// Reads and writes the ghostIndex field through delegates, so the index computed by
        /// SetNewIndex lands in ghostIndex and reaches the preview collection through AddGhost.
        /// </summary>
        private readonly ISmartIndex ghostSmartIndex;

        private readonly GhostStateMachine ghostStateMachine = new GhostStateMachine();

        private readonly LocationStateMachine locationTargetStateMachine = new LocationStateMachine();

        /// <summary>
        /// Rebuilt by CreateRaster from the bounds of the item containers; it maps a pointer
        /// position to a linked-list node of raster items.
        /// </summary>
        private readonly RasterItemCollection rasterItemCollection = new RasterItemCollection();

        private readonly ScopeStateMachine scopeStateMachine = new ScopeStateMachine();

        /// <summary>
        /// The same named format both packages the DataObject on the source side and is checked and
        /// read on the target side, so GetDataPresent and GetData match only payloads built by this
        /// behavior.
        /// </summary>
        private readonly DataFormat format = DataFormats.GetDataFormat("DragDropItemsControl");

        /// <summary>
        /// Holds the transfer list from mouse-down. A non-null value is the precondition for
        /// starting a drag on mouse move; mouse-up clears it, and so does IsSenderMe when ItIsMe is
        /// false.
        /// </summary>
        private object dragData;

        private FrameworkElement dragSource;

        private Point dragStart;

        private string ghostIndex;

        /// <summary>
        /// Raster index where ghost placement started; null means no placement is in progress. It
        /// is compared against later DragOver positions to detect the raster shifting once the
        /// ghost is inserted.
        /// </summary>
        private int? index;

        /// <summary>
        /// The node under the pointer at the last Show input; read when the delay times out to
        /// compute where the ghost goes.
        /// </summary>
        private LinkedListNode<IRasterItem> linkedListNode;

        /// <summary>
        /// The last operation CanDrop reported during DragOver. Drop acts only when it is not None,
        /// and resets it after executing.
        /// </summary>
        private DragDropOperations supportedOperation;

        /// <summary>
        /// UI-thread scheduler captured when a timer starts, so the timeout callbacks run their
        /// state transitions back on the UI thread.
        /// </summary>
        private TaskScheduler taskScheduler;

        public DragDropBehavior()
        {
            ghostSmartIndex = new SmartIndex(() => ghostIndex, t => ghostIndex = t);
        }

        public bool IsDragSource
        {
            get { return (bool)GetValue(IsDragSourceProperty); }
            set { SetValue(IsDragSourceProperty, value); }
        }

        public ItemsControl ItemsControlFromStyle
        {
            get { return (ItemsControl)GetValue(ItemsControlFromStyleProperty); }
            set { SetValue(ItemsControlFromStyleProperty, value); }
        }

        /// <summary>
        /// Get or sets the control to which the drag and drop functionality is attached.
        /// </summary>
        public Control AssignedControl
        {
            get { return (Control)GetValue(AssignedControlProperty); }
            set { SetValue(AssignedControlProperty, value); }
        }

        public ObservableCollection<object> SelectedItems
        {
            get { return (ObservableCollection<object>)GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }

        public bool DragReady
        {
            get { return (bool)GetValue(DragReadyProperty); }
            set { SetValue(DragReadyProperty, value); }
        }

        public bool CheckItIsMe
        {
            get { return (bool)GetValue(CheckItIsMeProperty); }
            set { SetValue(CheckItIsMeProperty, value); }
        }

        public bool ItIsMe
        {
            get { return (bool)GetValue(ItIsMeProperty); }
            set { SetValue(ItIsMeProperty, value); }
        }

        public bool IsDropTarget { get; set; }

        public bool GhostHandling { get; set; }

        /// <summary>
        /// Prefers the view model from an IViewModelIncarnator&lt;IDropTarget&gt; DataContext on
        /// the associated object and falls back to AssignedControl's DataContext. It returns null
        /// whenever AssignedControl is unset, even if the associated object's DataContext would
        /// qualify.
        /// </summary>
        private IDropTarget DropTarget
        {
            get
            {
                var frameworkElement = AssociatedObject as FrameworkElement;

                if (frameworkElement == null || AssignedControl == null)
                {
                    return null;
                }

                var viewModelHolder = frameworkElement.DataContext as IViewModelIncarnator<IDropTarget>;

                if (viewModelHolder != null)
                {
                    return viewModelHolder.ViewModel;
                }
                return AssignedControl.DataContext as IDropTarget;
            }
        }

        /// <summary>
        /// Falls back to a new empty ItemsControl on every read, so it is never null; without a
        /// style-provided control, the raster is empty and TargetCollection is null.
        /// </summary>
        private ItemsControl ItemsControl => ItemsControlFromStyle ?? new ItemsControl();

        /// <summary>
        /// Non-null only when ItemsSource implements IGhostPreviewCollection; otherwise AddGhost
        /// and RemoveGhost do nothing.
        /// </summary>
        private IGhostPreviewCollection PreviewEnabledTargetCollection => TargetCollection as IGhostPreviewCollection;

        private object TargetCollection => ItemsControl?.ItemsSource;

        /// <summary>
        /// Attached to the bubbling MouseLeftButtonDown. It clears the drag state when dragging is
        /// disabled, ignores presses on a scrollbar's Rectangle parts so scrolling does not arm a
        /// drag, records the start point, and builds the drag data only when the press is inside
        /// AssignedControl.
        /// </summary>
        public void DragSourcePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!DragReady)
            {
                dragSource = null;
                dragData = null;
                return;
            }

            if (e.OriginalSource is Rectangle && UiHelper.GetVisualParent<ScrollBar>(e.OriginalSource) != null)
            {
                dragSource = null;
                dragData = null;
                return;
            }

            // Position relative to the root, the same reference the mouse-move handler uses, so
            // the two points can be subtracted directly.
            dragStart = e.GetPosition(null);
            dragSource = sender as FrameworkElement;

            if (dragSource != null && IsSenderMe(e.OriginalSource))
            {
                SetDragData();
            }
        }

        /// <summary>
        /// AssociatedObject is set at this point. If DropTarget is still null here,
        /// AssignedControlChanged wires the target later.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            InitializeDragSource(IsDragSource);
            InitializeDropTarget(IsDropTarget);
        }

        /// <summary>
        /// Handlers are removed before base.OnDetaching, since both Initialize methods do nothing
        /// once AssociatedObject is null.
        /// </summary>
        protected override void OnDetaching()
        {
            InitializeDragSource(false);
            InitializeDropTarget(false);
            base.OnDetaching();
        }

        /// <summary>
        /// Returns the DataContext of the previous node when that node is a UielementRasterItem
        /// with an IPositionable context. It returns null for a null node, the first node, or any
        /// other neighbour.
        /// </summary>
        private static IPositionable GetPredecessor(LinkedListNode<IRasterItem> rasterItem)
        {
            var uielementRasterPrevItem = rasterItem?.Previous?.Value as UielementRasterItem;

            return uielementRasterPrevItem?.DataContext as IPositionable;
        }

        /// <summary>
        /// True when the element sits inside an ItemsControl whose DataContext is not an
        /// IViewModel; DragEnter then treats the element as in scope, just like one inside
        /// AssignedControl.
        /// </summary>
        private static bool IsGhost(FrameworkElement frameworkElement)
        {
            if (frameworkElement != null)
            {
                var parentListViewItem = UiHelper.GetVisualParent<ItemsControl>(frameworkElement);
                if (parentListViewItem != null)
                {
                    if (!(parentListViewItem.DataContext is IViewModel))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static void AssignedControlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Acts only on the first assignment, from null to a control; reassigning or clearing
            // the control does not rewire the handlers.
            if (e.OldValue != null || e.NewValue == null) return;

            var behavior = (DragDropBehavior)d;

            behavior.InitializeDropTarget(behavior.IsDropTarget);
        }

        /// <summary>
        /// Both objects need a public property typed IIdObject, and the two values must be equal. A
        /// null object or a missing property gives false. Drop uses this to swallow a drop onto a
        /// target that has the same id as a dragged item.
        /// </summary>
        private static bool TargetAndTransferIdAreEquivalent(object targetObject, object transferObject)
        {
            var targetId = targetObject == null ? null : ReceiveIdFromObject(targetObject);
            var transferId = transferObject == null ? null : ReceiveIdFromObject(transferObject);

            return targetId != null && transferId != null && targetId.Equals(transferId);
        }

        private static IIdObject ReceiveIdFromObject(object obj)
        {
            // Matches on the type name alone, and the first matching public instance property is
            // used.
            var propertyInfo = obj.GetType().GetProperties(System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).FirstOrDefault(pi => pi.PropertyType.Name.Equals("IIdObject"));
            return propertyInfo?.GetValue(obj) as IIdObject;
        }

        /// <summary>
        /// Rebuilds dragData from scratch, setting it to null first, so a source that yields
        /// nothing leaves no stale payload behind.
        /// </summary>
        private void SetDragData()
        {
            dragData = null;

            if (SelectedItems != null)
            {
                // Items that are not IDragSource, and transfer objects that are not
                // ITransferObject, are silently skipped.
                var transferObjects = SelectedItems
                    .OfType<IDragSource>()
                    .Select(s => s.CreateTransferObject())
                    .OfType<ITransferObject>()
                    .ToList();

                dragData = transferObjects;
                return;
            }

            // Both callers set or check dragSource before calling, which this line depends on.
            var viewModelHolder = dragSource.DataContext as IDragSource;

            if (viewModelHolder != null)
            {
                var transferObject = viewModelHolder
                    .CreateTransferObject();

                // IDragSource hands out an ISerializable; GetDragData reads ITransferObjects back.
                dragData = new[] { transferObject }.OfType<ITransferObject>().ToList();
            }
        }

        private void AddGhost()
        {
            PreviewEnabledTargetCollection?.AddGhost(ghostSmartIndex);
        }

        /// <summary>
        /// Only empty raster slots (gaps between items) accept a ghost; hovering directly over an
        /// item hides it.
        /// </summary>
        private bool AreaCanShowGhost(LinkedListNode<IRasterItem> node)
        {
            var value = node?.Value as EmptyRasterItem;
            return value != null;
        }

        /// <summary>
        /// LayoutUpdated fires after each layout pass. The Update input moves WaitForHide to Hide
        /// and WaitForShow to Show, rebuilding the raster so slot positions reflect the ghost that
        /// was just added or removed.
        /// </summary>
        private void AssociatedObjectLayoutUpdated(object sender, EventArgs e)
        {
            ghostStateMachine.ExecuteTransition(GhostStateMachine.InputEvents.Update);
        }

        private void CalculateNewGhostSmartIndex(LinkedListNode<IRasterItem> newNode)
        {
            if (ItemsControl != null)
            {
                ExecuteGhostIndexCalculation(newNode);
            }
        }

        /// <summary>
        /// Example: the ghost is first requested at slot 3; after insertion, layout shifts and the
        /// same pointer now lies over slot 4, so this returns true and the ghost is withdrawn.
        /// </summary>
        private bool CheckRasterItemChanged(LinkedListNode<IRasterItem> item)
        {
            var currentIndex = rasterItemCollection.GetIndex(item);
            return !index.Equals(currentIndex);
        }

        /// <summary>
        /// Turns the current container bounds into raster items; this must run after each layout
        /// change, or GetItem resolves positions against stale rectangles.
        /// </summary>
        private void CreateRaster()
        {
            var rectangels = GetRectsFromItemControlItems(ItemsControl);
            var rasterItems = new RasterItemFactory().Create(rectangels);
            rasterItemCollection.Create(rasterItems);
        }

        /// <summary>
        /// Clearing dragData here stops a later move with the button up from starting a drag.
        /// </summary>
        private void DragSourcePreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            dragData = null;
            AdornerWindowHelper.CollapseDragWindow();
        }

        /// <summary>
        /// Starts the drag. It recomputes DragReady inside grids, checks scope and drag data, then
        /// requires the left button to be down and the move to exceed the threshold.
        /// </summary>
        private void DragSourcePreviewMouseMove(object sender, MouseEventArgs e)
        {
            var grid = UiHelper.GetVisualParent<Telerik.Windows.Controls.RadGridView>(e.OriginalSource);
            if (grid != null)
            {
                DragReady = true;

                if (e.OriginalSource is TextBox)
                {
                    DragReady = false;
                }
            }

            if (!DragReady)
            {
                return;
            }

            if (CheckItIsMe && !IsSenderMe(AssignedControl))
            {
                return;
            }

            if (dragData != null)
            {
                var mousePos = e.GetPosition(null);
                var diff = dragStart - mousePos;

                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // Example: with thresholds of 4 px, a 5 px horizontal move starts a drag,
                    // while 3 px on both axes does not.
                    if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance
                        || Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                    {
                        // DoDragManager counts holders. A Create while an outer instance is still
                        // held sets DoingDragDrop, so the inner call skips a second DoDragDrop.
                        using (var doDragWrapper = DoDragManager.Create())
                        {
                            if (!doDragWrapper.DoingDragDrop)
                            {
                                // Keeps the drag window following the pointer while the drag runs.
                                dragSource.QueryContinueDrag += DragSourceQueryContinueDrag;

                                // Without an IDragDropInfo DataContext, no drag starts even though
                                // drag data exists.
                                var dragDropInfo = dragSource.DataContext as IDragDropInfo;
                                if (dragDropInfo == null)
                                {
                                    return;
                                }

                                // Rebuilt at drag start so the payload reflects the selection at
                                // that moment rather than at mouse-down.
                                SetDragData();

                                var dragObject = new DataObject(format.Name, dragData);

                                AdornerWindowHelper.ShowDragWindow(dragDropInfo);
                                // DoDragDrop is synchronous and returns only when the drop
                                // completes or is cancelled; the using block's Dispose runs after
                                // that.
                                DragDrop.DoDragDrop(dragSource, dragObject, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);
                            }
                        }
                    }
                }
            }
        }

        private void DragSourceQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            AdornerWindowHelper.UpdateWindowLocation();
        }

        /// <summary>
        /// Enter moves the location machine to Over, which sends Enter to the ghost machine. The
        /// raster is rebuilt directly as well. Scope is entered when the source is inside
        /// AssignedControl or is a ghost; otherwise Leave hides any ghost through the scope
        /// machine.
        /// </summary>
        private void DropTargetDragEnter(object sender, DragEventArgs e)
        {
            locationTargetStateMachine.ExecuteTransition(LocationStateMachine.InputEvents.Enter);
            CreateRaster();

            if (IsSenderMe(e.OriginalSource as FrameworkElement))
            {
                scopeStateMachine.ExecuteTransition(ScopeStateMachine.InputEvents.Enter);
            }
            else if (IsGhost(e.OriginalSource as FrameworkElement))
            {
                scopeStateMachine.ExecuteTransition(ScopeStateMachine.InputEvents.Enter);
            } else
            {
                scopeStateMachine.ExecuteTransition(ScopeStateMachine.InputEvents.Leave);
            }
        }

        /// <summary>
        /// Moves Over to WaitGoOut and starts a 100 ms timer. A DragEnter before the timer fires
        /// returns to Over, so a quick leave and re-enter, as when crossing child elements, keeps
        /// the scope.
        /// </summary>
        private void DropTargetDragLeave(object sender, DragEventArgs e)
        {
            locationTargetStateMachine.ExecuteTransition(LocationStateMachine.InputEvents.Leave);
        }

        /// <summary>
        /// Marking the event handled stops it from bubbling to outer drop targets. This always
        /// happens, since ItemsControl is never null.
        /// </summary>
        private void DropTargetDragOver(object sender, DragEventArgs e)
        {
            if (ItemsControl != null)
            {
                CalculateGhost(e);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Does nothing while the ghost machine reports not ready, including leaving Effects
        /// untouched.
        /// </summary>
        private void CalculateGhost(DragEventArgs e)
        {
            if (ghostStateMachine.IsReady())
            {
                var dropOverRasterItem = rasterItemCollection.GetItem(e.GetPosition(AssociatedObject));

                var localSupportedOperation = GetSupportedOperation(e, dropOverRasterItem);

                // Plain Copy, plain Link and None fall to the default branch: no ghost, and
                // supportedOperation becomes None, so a later Drop does nothing for them.
                switch (localSupportedOperation)
                {
                    case DragDropOperations.Move:
                    case DragDropOperations.MoveNested:
                    case DragDropOperations.CopyNested:
                    case DragDropOperations.CopyPositioned:
                    case DragDropOperations.LinkPositioned:
                    case DragDropOperations.LinkNested:
                        if (AreaCanShowGhost(dropOverRasterItem))
                        {
                            // The first DragOver over a gap records the index and node and
                            // requests Show. Later DragOvers at the same index only refresh the
                            // node and send Show again.
                            if (!index.HasValue)
                            {
                                index = rasterItemCollection.GetIndex(dropOverRasterItem);
                                linkedListNode = dropOverRasterItem;
                                ghostStateMachine.ExecuteTransition(GhostStateMachine.InputEvents.Show);
                                supportedOperation = localSupportedOperation;
                            }
                            else
                            {
                                // raster item index has changed because of the ghost item
                                if (CheckRasterItemChanged(dropOverRasterItem))
                                {
                                    // Clearing index lets the next DragOver start placement afresh
                                    // from the shifted raster.
                                    index = null;
                                    ghostStateMachine.ExecuteTransition(GhostStateMachine.InputEvents.RasterItemIndexChange);
                                }
                                else
                                {
                                    linkedListNode = dropOverRasterItem;
                                    ghostStateMachine.ExecuteTransition(GhostStateMachine.InputEvents.Show);
                                    supportedOperation = localSupportedOperation;
                                }
                            }
                        }
                        else
                        {
                            ghostStateMachine.ExecuteTransition(GhostStateMachine.InputEvents.Hide);
                            supportedOperation = DragDropOperations.None;
                        }

                        break;
                    default:
                        ghostStateMachine.ExecuteTransition(GhostStateMachine.InputEvents.Hide);
                        supportedOperation = DragDropOperations.None;
                        break;
                }

                // The cursor effect follows supportedOperation as set just above.
                SetDragDropEffect(e);
            }
        }

        /// <summary>
        /// Runs only with a prior non-None operation, a sender that allows drops, and a payload in
        /// this behavior's format. The target's id check and property drops come before the
        /// positional drop.
        /// </summary>
        private void DropTargetDrop(object sender, DragEventArgs e)
        {
            if (supportedOperation != DragDropOperations.None)
            {
                var frameworkElement = sender as FrameworkElement;
                if (frameworkElement != null && e.Data.GetDataPresent(format.Name) && frameworkElement.AllowDrop)
                {
                    var element = AssociatedObject as FrameworkElement;

                    if (element != null)
                    {
                        var target = DropTarget;

                        if (target != null)
                        {
                            var transferObjects = GetDragData(e).ToList();

                            // Dropping onto an object whose id matches a dragged item is swallowed
                            // without calling the target.
                            if (transferObjects.Any(t => TargetAndTransferIdAreEquivalent(target, t)))
                            {
                                AdornerWindowHelper.CollapseDragWindow();
                                e.Handled = true;
                                return;
                            }

                            // A property-level drop into a grid cell or text box takes priority
                            // over the positional drop.
                            if (HandlePropertyInfoDrop(transferObjects, e)) return;

                            var dropOverRasterItem = rasterItemCollection.GetItem(e.GetPosition(AssociatedObject));

                            object predecessor = null;
                            object successor = null;

                            // Example: with slots [A][gap][B], dropping in the gap passes A as
                            // predecessor and B as successor. Dropping on an item leaves both
                            // null.
                            var value = dropOverRasterItem?.Value as EmptyRasterItem;

                            if (value != null)
                            {
                                predecessor = GetPredecessor(dropOverRasterItem);
                                successor = GetSucessor(dropOverRasterItem);
                            }

                            // Dropped takes scope from InScope to OutOfScope and hides the ghost
                            // before the target executes the drop.
                            scopeStateMachine.ExecuteTransition(ScopeStateMachine.InputEvents.Dropped);

                            var dragDropOperationArgs = new DragDropOperationArgs(supportedOperation, transferObjects, predecessor, successor);
                            target.ExecuteDrop(dragDropOperationArgs);

                            supportedOperation = DragDropOperations.None;
                        }
                        else if (!(element.DataContext is IViewModel))
                        {
                            e.Handled = false;
                            return;
                        }
                    }
                }
            }
            // Every other path marks the event handled, including drops ignored because
            // supportedOperation is None.
            e.Handled = true;
        }

        /// <summary>
        /// Requires exactly one transfer object and passes it, together with the Tag string, to the
        /// view model. A grid cell whose column has a Tag is tried first; otherwise it falls
        /// through to the enclosing TextBox with a Tag.
        /// </summary>
        private bool HandlePropertyInfoDrop(IEnumerable<ITransferObject> transferObjects, DragEventArgs e)
        {
            var cell = UiHelper.GetVisualParent<GridViewCell>(e.OriginalSource);

            // Materialized once so Count and First do not enumerate twice.
            var list = transferObjects as IList<ITransferObject> ?? transferObjects.ToList();

            if (cell != null && cell.Column.Tag != null)
            {
                var padString = cell.Column.Tag.ToString();
                var viewmodelWithPropertyDropCapability = cell.DataContext as IPropertyDropInfo;

                if (viewmodelWithPropertyDropCapability != null && list.Count == 1)
                {
                    viewmodelWithPropertyDropCapability.ExecutePropertyInfoDrop(
                        list.First(),
                        padString);

                    return true;
                }
            }
            {
                var textBox = UiHelper.GetVisualParent<TextBox>(e.OriginalSource);
                if (textBox?.DataContext is IPropertyDropInfo && textBox.Tag != null)
                {
                    // Only a text box with a non-null Tag and an IPropertyDropInfo DataContext
                    // is handled here.
                    var padString = textBox.Tag.ToString();
                    var viewmodelWithPropertyDropCapability = (IPropertyDropInfo)textBox.DataContext;
                    if (viewmodelWithPropertyDropCapability != null && list.Count == 1)
                    {
                        viewmodelWithPropertyDropCapability.ExecutePropertyInfoDrop(
                            list.First(),
                            padString);

                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Runs on the UI scheduler; it moves Delay to WaitForShow, which computes the index and
        /// adds the ghost.
        /// </summary>
        private void ExecuteDelayGhostShowTimeOut()
        {
            ghostStateMachine.ExecuteTransition(GhostStateMachine.InputEvents.TimeOut);
        }

        /// <summary>
        /// Acts only when the node is an empty slot; otherwise ghostIndex keeps its previous value.
        /// SetNewIndex receives the neighbouring view models, either of which can be null at the
        /// ends.
        /// </summary>
        private void ExecuteGhostIndexCalculation(LinkedListNode<IRasterItem> newNode)
        {
            var rasterItem = newNode?.Value as EmptyRasterItem;
            if (rasterItem != null)
            {
                var predecessor = GetPredecessor(newNode);
                var sucessor = GetSucessor(newNode);

                ghostSmartIndex.SetNewIndex(predecessor, sucessor);
            }
        }

        /// <summary>
        /// Runs on the UI scheduler; it moves WaitGoOut to Outside, which sends Leave to the scope
        /// machine.
        /// </summary>
        private void ExecuteTimeOut()
        {
            locationTargetStateMachine.ExecuteTransition(LocationStateMachine.InputEvents.TimeOut);
        }

        /// <summary>
        /// Returns null when the element does not allow drops, or when the payload is missing or is
        /// not an IEnumerable&lt;ITransferObject&gt;, as with data dragged from elsewhere.
        /// </summary>
        private IEnumerable<ITransferObject> GetDragData(DragEventArgs e)
        {
            if (AssociatedObject.AllowDrop)
            {
                var transferObjects = e.Data.GetData(format.Name) as IEnumerable<ITransferObject>;
                if (transferObjects != null)
                {
                    return transferObjects;
                }
            }

            return null;
        }

        /// <summary>
        /// Copy variants map to Copy, Move variants to Move, and Link variants to Link; None and
        /// any unknown value map to None.
        /// </summary>
        private DragDropEffects GetDragDropEffect(DragDropOperations value)
        {
            switch (value)
            {
                case DragDropOperations.Copy:
                case DragDropOperations.CopyNested:
                case DragDropOperations.CopyPositioned:
                    return DragDropEffects.Copy;
                case DragDropOperations.Move:
                case DragDropOperations.MoveNested:
                    return DragDropEffects.Move;
                case DragDropOperations.Link:
                case DragDropOperations.LinkPositioned:
                case DragDropOperations.LinkNested:
                    return DragDropEffects.Link;
                case DragDropOperations.None:
                    return DragDropEffects.None;
                default:
                    return DragDropEffects.None;
            }
        }

        /// <summary>
        /// Only realized containers count, since ContainerFromIndex returns null for virtualized
        /// items. Each must be a ListViewItem with an IViewModel DataContext. The bounds are
        /// expressed in targetControl's coordinates.
        /// </summary>
        private IEnumerable<Tuple<Rect, object>> GetRectsFromItemControlItems(ItemsControl targetControl)
        {
            IList<Tuple<Rect, object>> rects = new List<Tuple<Rect, object>>();

            if (targetControl != null)
            {
                for (int i = 0; i < targetControl.Items.Count; i++)
                {
                    var item = targetControl.ItemContainerGenerator.ContainerFromIndex(i) as UIElement;
                    if (item != null)
                    {
                        var listViewItem = item as ListViewItem;
                        if (listViewItem?.DataContext is IViewModel)
                        {
                            var rect = listViewItem.TransformToVisual(targetControl).TransformBounds(new Rect(new Point(0, 0), listViewItem.RenderSize));

                            rects.Add(new Tuple<Rect, object>(rect, listViewItem.DataContext));
                        }
                    }
                }
            }

            return rects;
        }

        /// <summary>
        /// Mirror of GetPredecessor for the next node; it returns null at the end of the list or
        /// for a neighbour that is not a UI-element item.
        /// </summary>
        private IPositionable GetSucessor(LinkedListNode<IRasterItem> rasterItem)
        {
            if (rasterItem?.Next != null)
            {
                var uielementRasterProdItem = rasterItem.Next.Value as UielementRasterItem;

                return uielementRasterProdItem?.DataContext as IPositionable;
            }

            return null;
        }

        /// <summary>
        /// Without a readable payload the answer is None, and CanDrop is not called.
        /// </summary>
        private DragDropOperations GetSupportedOperation(DragEventArgs dragEventArgs, LinkedListNode<IRasterItem> rasterItemNode)
        {
            var transferObject = GetDragData(dragEventArgs);

            if (transferObject != null)
            {
                return SetCanDropOperationArgs(transferObject, rasterItemNode);
            }

            return DragDropOperations.None;
        }

        /// <summary>
        /// The down handler sits on the bubbling MouseLeftButtonDown, so a child that marks it
        /// handled prevents drag data from being set. Removing the handlers leaves AllowDrop as it
        /// was.
        /// </summary>
        private void InitializeDragSource(bool addHandlers)
        {
            if (AssociatedObject != null)
            {
                if (addHandlers)
                {
                    AssociatedObject.MouseLeftButtonDown += DragSourcePreviewMouseLeftButtonDown;
                    AssociatedObject.PreviewMouseLeftButtonUp += DragSourcePreviewMouseLeftButtonUp;
                    AssociatedObject.PreviewMouseMove += DragSourcePreviewMouseMove;
                    AssociatedObject.AllowDrop = true;
                }
                else
                {
                    AssociatedObject.MouseLeftButtonDown -= DragSourcePreviewMouseLeftButtonDown;
                    AssociatedObject.PreviewMouseLeftButtonUp -= DragSourcePreviewMouseLeftButtonUp;
                    AssociatedObject.PreviewMouseMove -= DragSourcePreviewMouseMove;
                }
            }
        }

        /// <summary>
        /// On a TextBox, tunneling Preview events run before the control's own drag handling; that
        /// branch neither sets AllowDrop nor builds the state machines. Other elements get bubbling
        /// events, plus the state machines and LayoutUpdated when ghosts are enabled.
        /// </summary>
        private void InitializeDropTarget(bool addHandlers)
        {
            if (AssociatedObject != null)
            {
                if (addHandlers && DropTarget != null)
                {
                    if (AssignedControl is TextBox)
                    {
                        AssociatedObject.PreviewDrop += DropTargetDrop;
                        AssociatedObject.PreviewDragEnter += DropTargetDragEnter;
                        AssociatedObject.PreviewDragLeave += DropTargetDragLeave;
                        AssociatedObject.PreviewDragOver += DropTargetDragOver;
                    }
                    else
                    {
                        AssociatedObject.Drop += DropTargetDrop;
                        AssociatedObject.DragEnter += DropTargetDragEnter;
                        AssociatedObject.DragLeave += DropTargetDragLeave;
                        AssociatedObject.DragOver += DropTargetDragOver;

                        // The ghost, scope and location transitions exist only on this path;
                        // without them, ExecuteTransition calls receive no transitions from this
                        // behavior.
                        if (ItemsControl != null && GhostHandling)
                        {
                            SetUpScopeStateMachine();
                            SetupGhostStateMachine();

                            SetupLocationStateMachine();

                            AssociatedObject.LayoutUpdated += AssociatedObjectLayoutUpdated;
                        }

                        AssociatedObject.AllowDrop = true;
                    }
                }
                else
                {
                    if (AssociatedObject is TextBox)
                    {
                        AssociatedObject.PreviewDrop -= DropTargetDrop;
                        AssociatedObject.PreviewDragEnter -= DropTargetDragEnter;
                        AssociatedObject.PreviewDragLeave -= DropTargetDragLeave;
                        AssociatedObject.PreviewDragOver -= DropTargetDragOver;
                    }
                    else
                    {
                        AssociatedObject.Drop -= DropTargetDrop;
                        AssociatedObject.DragEnter -= DropTargetDragEnter;
                        AssociatedObject.DragLeave -= DropTargetDragLeave;
                        AssociatedObject.DragOver -= DropTargetDragOver;
                    }
                    AssociatedObject.LayoutUpdated -= AssociatedObjectLayoutUpdated;
                    AssociatedObject.AllowDrop = false;
                }
            }
        }

        /// <summary>
        /// A null AssignedControl accepts everything. A TreeViewItem with CheckItIsMe answers with
        /// ItIsMe and clears the drag state when it is false. Otherwise, the first visual ancestor
        /// whose exact type equals AssignedControl's type must be AssignedControl itself. Example:
        /// a press inside a nested ListView of the same type finds the inner one first and returns
        /// false.
        /// </summary>
        private bool IsSenderMe(object originalSource)
        {
            if (AssignedControl == null)
            {
                return true;
            }

            var treeViewItem = AssignedControl as TreeViewItem;
            if (treeViewItem != null && CheckItIsMe)
            {
                if (!ItIsMe)
                {
                    dragData = null;
                    dragSource = null;
                }
                return ItIsMe;
            }

            var parent = UiHelper.GetVisualParents<Control>(originalSource as FrameworkElement).FirstOrDefault(p => p.GetType() == AssignedControl.GetType());
            return parent != null && parent == AssignedControl;
        }

        private void RemoveGhost()
        {
            PreviewEnabledTargetCollection?.RemoveGhost();
        }

        /// <summary>
        /// Asks the target with a None placeholder operation and the gap's neighbours; the target
        /// answers with the operation it allows, or None when no target exists.
        /// </summary>
        private DragDropOperations SetCanDropOperationArgs(IEnumerable<ITransferObject> transferObject, LinkedListNode<IRasterItem> rasterItemNode)
        {
            var predecessor = GetPredecessor(rasterItemNode);
            var successor = GetSucessor(rasterItemNode);

            var dragDropInfo = new DragDropOperationArgs(DragDropOperations.None, transferObject, predecessor, successor);

            return DropTarget?.CanDrop(dragDropInfo) ?? DragDropOperations.None;
        }

        private void SetDragDropEffect(DragEventArgs e)
        {
            e.Effects = GetDragDropEffect(supportedOperation);
        }

        /// <summary>
        /// Enter moves OutOfScope to InScope. Leave and Dropped move InScope to OutOfScope and hide
        /// the ghost.
        /// </summary>
        private void SetUpScopeStateMachine()
        {
            var in2Out = new MealyTransition(ScopeStateMachine.InputEvents.Enter, ScopeStateMachine.States.OutOfScope, ScopeStateMachine.States.InScope);
            scopeStateMachine.AddTransition(in2Out);

            var out2In = new MealyTransition(ScopeStateMachine.InputEvents.Leave, ScopeStateMachine.States.InScope, ScopeStateMachine.States.OutOfScope,

                () =>
                {
                    ghostStateMachine.ExecuteTransition(GhostStateMachine.InputEvents.Hide);
                });

            scopeStateMachine.AddTransition(out2In);

            var dropped2In = new MealyTransition(ScopeStateMachine.InputEvents.Dropped, ScopeStateMachine.States.InScope, ScopeStateMachine.States.OutOfScope,
                () =>
                {
                    ghostStateMachine.ExecuteTransition(GhostStateMachine.InputEvents.Hide);
                });

            scopeStateMachine.AddTransition(dropped2In);
        }

        /// <summary>
        /// Normal path: Hide, on Show, goes to Delay and starts the 130 ms timer; TimeOut goes to
        /// WaitForShow, which computes the index and adds the ghost; the layout Update goes to Show
        /// and rebuilds the raster. Hide or an index change in Show goes to WaitForHide, which
        /// removes the ghost, and Update then returns to Hide.
        /// </summary>
        private void SetupGhostStateMachine()
        {
            if (!GhostHandling)
            {
                return;
            }

            // Enter while hidden only rebuilds the raster and stays in Hide.
            var hide2Hide = new MealyTransition(GhostStateMachine.InputEvents.Enter, GhostStateMachine.States.Hide, GhostStateMachine.States.Hide, CreateRaster);
            ghostStateMachine.AddTransition(hide2Hide);

            var waitForHide2Hide = new MealyTransition(GhostStateMachine.InputEvents.Update, GhostStateMachine.States.WaitForHide, GhostStateMachine.States.Hide, CreateRaster);
            ghostStateMachine.AddTransition(waitForHide2Hide);

            var waitForShow2Hide = new MealyTransition(GhostStateMachine.InputEvents.Update, GhostStateMachine.States.WaitForShow, GhostStateMachine.States.Show, CreateRaster);
            ghostStateMachine.AddTransition(waitForShow2Hide);

            var hide2Delay = new MealyTransition(GhostStateMachine.InputEvents.Show, GhostStateMachine.States.Hide, GhostStateMachine.States.Delay, StartDelayGhostShowTimer);
            ghostStateMachine.AddTransition(hide2Delay);

            var delay2WaitForShow = new MealyTransition(GhostStateMachine.InputEvents.TimeOut, GhostStateMachine.States.Delay, GhostStateMachine.States.WaitForShow,
                () =>
                {
                    CalculateNewGhostSmartIndex(linkedListNode);
                    AddGhost();
                });

            ghostStateMachine.AddTransition(delay2WaitForShow);

            var show2WaitForHide = new MealyTransition(GhostStateMachine.InputEvents.RasterItemIndexChange, GhostStateMachine.States.Show, GhostStateMachine.States.WaitForHide, RemoveGhost);
            ghostStateMachine.AddTransition(show2WaitForHide);

            var wasForShow2WaitForHide = new MealyTransition(GhostStateMachine.InputEvents.Hide, GhostStateMachine.States.Show, GhostStateMachine.States.WaitForHide, RemoveGhost);
            ghostStateMachine.AddTransition(wasForShow2WaitForHide);

            // Hiding during the delay returns to Hide without adding anything, while the pending
            // timer still sends TimeOut later.
            var delay2Hide = new MealyTransition(GhostStateMachine.InputEvents.Hide, GhostStateMachine.States.Delay, GhostStateMachine.States.Hide);
            ghostStateMachine.AddTransition(delay2Hide);

            var waitForShow2WasForHide = new MealyTransition(GhostStateMachine.InputEvents.Hide, GhostStateMachine.States.WaitForShow, GhostStateMachine.States.WaitForHide, RemoveGhost);
            ghostStateMachine.AddTransition(waitForShow2WasForHide);
        }

        /// <summary>
        /// Enter moves Outside or WaitGoOut to Over and forwards Enter to the ghost machine. Leave
        /// moves Over to WaitGoOut and starts the timer. TimeOut moves WaitGoOut to Outside and
        /// sends Leave to scope, which hides the ghost.
        /// </summary>
        private void SetupLocationStateMachine()
        {
            var out2Over = new MealyTransition(LocationStateMachine.InputEvents.Enter,
                LocationStateMachine.States.Outside, LocationStateMachine.States.Over, () =>
                {
                    ghostStateMachine.ExecuteTransition(GhostStateMachine.InputEvents.Enter);
                });

            locationTargetStateMachine.AddTransition(out2Over);

            var waitgo2Over = new MealyTransition(LocationStateMachine.InputEvents.Enter,
                LocationStateMachine.States.WaitGoOut, LocationStateMachine.States.Over, () =>
                {
                    ghostStateMachine.ExecuteTransition(GhostStateMachine.InputEvents.Enter);
                });

            locationTargetStateMachine.AddTransition(waitgo2Over);

            var over2Wait = new MealyTransition(LocationStateMachine.InputEvents.Leave, LocationStateMachine.States.Over, LocationStateMachine.States.WaitGoOut,

                () =>
                {
                    StartTimer();
                });

            locationTargetStateMachine.AddTransition(over2Wait);

            var timeout = new MealyTransition(LocationStateMachine.InputEvents.TimeOut, LocationStateMachine.States.WaitGoOut, LocationStateMachine.States.Outside, () =>
            {
                scopeStateMachine.ExecuteTransition(ScopeStateMachine.InputEvents.Leave);
            });

            locationTargetStateMachine.AddTransition(timeout);
        }

        /// <summary>
        /// Must be called on the UI thread, since the captured scheduler comes from the current
        /// synchronization context. The wait happens on a thread-pool task.
        /// </summary>
        private void StartDelayGhostShowTimer()
        {
            taskScheduler = TaskScheduler.FromCurrentSynchronizationContext();

            var taskFactory = new TaskFactory();
            taskFactory.StartNew(TaskDelayGhostShowTimeOut, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
        }

        private void StartTimer()
        {
            taskScheduler = TaskScheduler.FromCurrentSynchronizationContext();

            var taskFactory = new TaskFactory();
            taskFactory.StartNew(TaskTimeOut, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
        }

        private void TaskDelayGhostShowTimeOut()
        {
            // Blocks the pool thread for the delay, then posts the timeout back to the captured UI
            // scheduler.
            Thread.Sleep(GhostDelay);
            new TaskFactory().StartNew(ExecuteDelayGhostShowTimeOut, CancellationToken.None, TaskCreationOptions.None, taskScheduler);
        }

        private void TaskTimeOut()
        {
            // 100 ms grace period between DragLeave and the location timeout.
            Thread.Sleep(100);
            new TaskFactory().StartNew(ExecuteTimeOut, CancellationToken.None, TaskCreationOptions.None, taskScheduler);
        }

        /// <summary>
        /// A single static instance shared by every behavior in the process, counting nested
        /// holders.
        /// </summary>
        private class DoDragManager : IDisposable
        {
            private static DoDragManager instance;

            private bool doingDragDrop;

            private int holders;

            public bool DoingDragDrop => doingDragDrop;

            /// <summary>
            /// Example: the outer Create makes holders 1 with the flag false; an inner Create makes
            /// holders 2 with the flag true, so the inner drag is skipped; the inner Dispose
            /// returns at 1; the outer Dispose reaches 0 and resets the flag and the instance.
            /// </summary>
            public static DoDragManager Create()
            {
                if (instance == null)
                {
                    instance = new DoDragManager();
                    instance.holders = 1;
                    return instance;
                }

                instance.doingDragDrop = true;
                instance.holders++;
                return instance;
            }

            /// <summary>
            /// Disposing the last holder clears the flag and the shared instance. A nested using
            /// block leaves the guard in place, and the next Create after the outer block starts
            /// fresh.
            /// </summary>
            public void Dispose()
            {
                if (--holders > 0) return;
                doingDragDrop = false;
                instance = null;
            }
        }
    }
}
