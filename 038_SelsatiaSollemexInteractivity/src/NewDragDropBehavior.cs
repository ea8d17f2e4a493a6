namespace Selsatia.Sollemex.Interactivity
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Interactivity;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using System.Windows.Threading;

    using Selsatia.Sollemex.Interactivity.RePositioning;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces.Core;
    using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;
    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
    using Selsatia.Sollemex.Universal.Statemachine;
    using Selsatia.Sollemex.Universal.Types.DragDrop;

    /// <summary>
    /// Behavior that handles dragging and dropping of items with a ghost preview.
    /// </summary>
    public class NewDragDropBehavior : Behavior<UIElement>
    {
        /// <summary>
        /// The drop command property.
        /// </summary>
        public static readonly DependencyProperty DropCommandProperty = DependencyProperty.Register("DropCommand", typeof(ICommand), typeof(NewDragDropBehavior));

        /// <summary>
        /// The drop source property.
        /// </summary>
        public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.Register("IsDragSource", typeof(bool), typeof(NewDragDropBehavior), new PropertyMetadata(false));

        /// <summary>
        /// The items control from style property.
        /// </summary>
        public static readonly DependencyProperty ItemsControlFromStyleProperty = DependencyProperty.Register("ItemsControlFromStyle", typeof(ItemsControl), typeof(NewDragDropBehavior));

        /// <summary>
        /// The assigned control property.
        /// </summary>
        public static readonly DependencyProperty AssignedControlProperty = DependencyProperty.Register("AssignedControl", typeof(Control), typeof(NewDragDropBehavior));

        /// <summary>
        /// The selected items property.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register("SelectedItems", typeof(ObservableCollection<object>), typeof(NewDragDropBehavior));

        /// <summary>
        /// The drag ready property.
        /// </summary>
        public static readonly DependencyProperty DragReadyProperty = DependencyProperty.Register("DragReady", typeof(bool), typeof(NewDragDropBehavior), new PropertyMetadata(true));

        /// <summary>
        /// The drag drop format.
        /// </summary>
        private readonly DataFormat format = DataFormats.GetDataFormat("DragDropItemsControl");

        /// <summary>
        /// The ghost smart index.
        /// </summary>
        private readonly ISmartIndex ghostSmartIndex;

        /// <summary>
        /// The drop source creator func.
        /// </summary>
        private static readonly Func<object, Behavior> DropSourceCreatorFunc = dragTarget => new NewDragDropBehavior { IsDragSource = true };

        /// <summary>
        /// The drop target creator func.
        /// </summary>
        private static readonly Func<object, Behavior> DropTargetCreatorFunc = dragTarget => new NewDragDropBehavior { IsDropTarget = true, IsDragSource = true };

        /// <summary>
        /// The ghost state machine.
        /// </summary>
        private readonly GhostStateMachine ghostStateMachine = new GhostStateMachine();

        /// <summary>
        /// The location target state machine.
        /// </summary>
        private readonly LocationStateMachine locationTargetStateMachine = new LocationStateMachine();

        /// <summary>
        /// The raster item collection.
        /// </summary>
        private readonly RasterItemCollection rasterItemCollection = new RasterItemCollection();

        /// <summary>
        /// The scope state machine.
        /// </summary>
        private readonly ScopeStateMachine scopeStateMachine = new ScopeStateMachine();

        /// <summary>
        /// The ghost delay.
        /// </summary>
        private const int GhostDelay = 130;

        /// <summary>
        /// The index of the extended window style.
        /// </summary>
        private const int GwlExStyle = -20;

        /// <summary>
        /// The layered extended window style.
        /// </summary>
        private const int WsExLayered = 0x80000;

        /// <summary>
        /// The transparent extended window style.
        /// </summary>
        private const int WsExTransparent = 0x20;

        /// <summary>
        /// The drag data.
        /// </summary>
        private object dragData;

        /// <summary>
        /// The drag source.
        /// </summary>
        private FrameworkElement dragSource;

        /// <summary>
        /// The drag start.
        /// </summary>
        private Point dragStart;

        /// <summary>
        /// The drag window.
        /// </summary>
        private Window dragWindow;

        /// <summary>
        /// The ghost index.
        /// </summary>
        private string ghostIndex;

        /// <summary>
        /// The index.
        /// </summary>
        private int? index;

        /// <summary>
        /// The linked list node.
        /// </summary>
        private LinkedListNode<IRasterItem> linkedListNode;

        /// <summary>
        /// The supported operation.
        /// </summary>
        private DragDropOperations supportedOperation = DragDropOperations.None;

        /// <summary>
        /// The ui task.
        /// </summary>
        private TaskScheduler uiTask;

        /// <summary>
        /// Initializes a new instance of the <see cref="NewDragDropBehavior"/> class.
        /// </summary>
        public NewDragDropBehavior()
        {
            this.ghostSmartIndex = new SmartIndex(() => this.ghostIndex, value => this.ghostIndex = value);
        }

        /// <summary>
        /// Gets the drag source creator.
        /// </summary>
        public static Func<IDropTarget, Behavior> DragSourceCreator
        {
            get
            {
                return DropSourceCreatorFunc;
            }
        }

        /// <summary>
        /// Gets the drop target creator.
        /// </summary>
        public static Func<IDropTarget, Behavior> DropTargetCreator
        {
            get
            {
                return DropTargetCreatorFunc;
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether drop source.
        /// </summary>
        public bool IsDragSource
        {
            get
            {
                return (bool)this.GetValue(IsDragSourceProperty);
            }

            set
            {
                this.SetValue(IsDragSourceProperty, value);
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether drop target.
        /// </summary>
        public bool IsDropTarget { get; set; }

        /// <summary>
        ///     Gets or sets the items control from style.
        /// </summary>
        public ItemsControl ItemsControlFromStyle
        {
            get
            {
                return (ItemsControl)this.GetValue(ItemsControlFromStyleProperty);
            }

            set
            {
                this.SetValue(ItemsControlFromStyleProperty, value);
            }
        }

        /// <summary>
        ///     Gets or sets the assigned control.
        /// </summary>
        public Control AssignedControl
        {
            get
            {
                return (Control)this.GetValue(AssignedControlProperty);
            }

            set
            {
                this.SetValue(AssignedControlProperty, value);
            }
        }

        /// <summary>
        ///     Gets the drop target.
        /// </summary>
        private IDropTarget DropTarget
        {
            get
            {
                var dragTargetControl = this.AssociatedObject as FrameworkElement;
                if (dragTargetControl == null)
                {
                    return null;
                }

                var dropTarget = dragTargetControl.DataContext as IViewModelIncarnator<IDropTarget>;

                if (dropTarget != null)
                {
                    return dropTarget.ViewModel;
                }

                // The fallback needs AssignedControl to be set when the host's DataContext is not
                // an incarnator.
                return this.AssignedControl.DataContext as IDropTarget;
            }
        }

        /// <summary>
        /// Gets the items control.
        /// </summary>
        private ItemsControl ItemsControl
        {
            get
            {
                return this.ItemsControlFromStyle ?? new ItemsControl();
            }
        }

        /// <summary>
        /// Gets the preview enabled target collection.
        /// </summary>
        private IGhostPreviewCollection PreviewEnabledTargetCollection
        {
            get
            {
                return this.TargetCollection as IGhostPreviewCollection;
            }
        }

        /// <summary>
        /// Gets the target collection.
        /// </summary>
        private object TargetCollection
        {
            get
            {
                if (this.ItemsControl != null)
                {
                    return this.ItemsControl.ItemsSource;
                }

                return null;
            }
        }

        /// <summary>
        ///     Gets or sets the selected items.
        /// </summary>
        public ObservableCollection<object> SelectedItems
        {
            get
            {
                return (ObservableCollection<object>)this.GetValue(SelectedItemsProperty);
            }
            set
            {
                this.SetValue(SelectedItemsProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether drag ready.
        /// </summary>
        public bool DragReady
        {
            get
            {
                return (bool)this.GetValue(DragReadyProperty);
            }

            set
            {
                this.SetValue(DragReadyProperty, value);
            }
        }

        /// <summary>
        /// The drag source preview mouse left button down.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The e. </param>
        public void DragSourcePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!this.DragReady)
            {
                this.dragSource = null;
                this.dragData = null;
                return;
            }

            // A press on a scrollbar part (its Rectangle) must not start a drag, so drag state is
            // cleared.
            if (e.OriginalSource is Rectangle && UiHelper.GetVisualParent<ScrollBar>(e.OriginalSource) != null)
            {
                this.dragSource = null;
                this.dragData = null;
                return;
            }

            this.dragStart = e.GetPosition(null);
            this.dragSource = sender as FrameworkElement;

            // Drag data is prepared only when the press happened inside this behaviour's own
            // AssignedControl.
            if (this.dragSource != null && this.IsSenderMe(e.OriginalSource))
            {
                this.SetDragData();
            }
        }

        /// <summary>
        /// The on attached.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            this.InitializeDragSource(this.IsDragSource);
            this.InitializeDropTarget(this.IsDropTarget);
        }

        /// <summary>
        /// The on detaching.
        /// </summary>
        protected override void OnDetaching()
        {
            // Handlers are removed whatever the flags were when attached. Removing one that was
            // never added has no effect.
            this.InitializeDragSource(false);
            this.InitializeDropTarget(false);

            base.OnDetaching();
        }

        /// <summary>
        /// The get predeccor.
        /// </summary>
        /// <param name="rasterItem"> The raster item. </param>
        /// <returns> The <see cref="IPositionable" /> . </returns>
        private static IPositionable GetPredeccor(LinkedListNode<IRasterItem> rasterItem)
        {
            if (rasterItem != null)
            {
                var previous = rasterItem.Previous;
                if (previous != null)
                {
                    var previousNode = previous.Value as UielementRasterItem;
                    if (previousNode != null)
                    {
                        return previousNode.DataContext as IPositionable;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The is ghost.
        /// </summary>
        /// <param name="frameworkElement"> The framework element. </param>
        /// <returns> The <see cref="bool" /> . </returns>
        private static bool IsGhost(FrameworkElement frameworkElement)
        {
            if (frameworkElement != null)
            {
                var itemsControl = UiHelper.GetVisualParent<ItemsControl>(frameworkElement);
                // A container whose DataContext is not an IViewModel is taken as the ghost
                // placeholder's list, so entering over it still counts as in scope.
                if (itemsControl != null && !(itemsControl.DataContext is IViewModel))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The set drag data.
        /// </summary>
        private void SetDragData()
        {
            this.dragData = null;

            if (this.SelectedItems != null)
            {
                // Every selected IDragSource contributes one transfer object. An empty result
                // falls back to the single item under the pointer below, so dragData is either an
                // array with at least one element, a single object, or null.
                var items = this.SelectedItems.OfType<IDragSource>().Select(s => s.CreateTransferObject()).ToArray();
                if (items.Length > 0)
                {
                    this.dragData = items;
                }
            }

            if (this.dragData == null)
            {
                // No self.dragdata then get simple.
                var dragSourceItem = this.dragSource.DataContext as IDragSource;
                if (dragSourceItem != null)
                {
                    this.dragData = dragSourceItem.CreateTransferObject();
                }
            }
        }

        /// <summary>
        /// The add ghost.
        /// </summary>
        private void AddGhost()
        {
            if (this.PreviewEnabledTargetCollection != null)
            {
                this.PreviewEnabledTargetCollection.AddGhost(this.ghostSmartIndex);
            }
        }

        /// <summary>
        /// The area can show ghost.
        /// </summary>
        /// <param name="node"> The node. </param>
        /// <returns> The <see cref="bool" /> . </returns>
        private bool AreaCanShowGhost(LinkedListNode<IRasterItem> node)
        {
            // A ghost can only be placed in an empty raster cell, meaning a gap between real
            // items.
            return node != null && node.Value is EmptyRasterItem;
        }

        /// <summary>
        /// The associate object layout updated.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The e. </param>
        private void AssociatedObjectLayoutUpdated(object sender, EventArgs e)
        {
            this.ghostStateMachine.ExecuteTransition(GhostStateMachine.InputEvents.Update);
        }

        /// <summary>
        /// The calculate new ghost smart index.
        /// </summary>
        /// <param name="newNode"> The new node. </param>
        private void CalculateNewGhostSmartIndex(LinkedListNode<IRasterItem> newNode)
        {
            if (this.ItemsControl != null)
            {
                this.ExecuteGhostIndexCalculation(newNode);
            }
        }

        /// <summary>
        /// The check raster item changed.
        /// </summary>
        /// <param name="item"> The item. </param>
        /// <returns> The <see cref="bool" /> . </returns>
        private bool CheckRasterItemChanged(LinkedListNode<IRasterItem> item)
        {
            int newIndex = this.rasterItemCollection.GetIndex(item);
            // index is null before the first show, and a null nullable int never equals a number,
            // so that case always counts as changed.
            return this.index.Equals(newIndex) == false;
        }

        /// <summary>
        /// The create drag window.
        /// </summary>
        /// <param name="dragElement"> The drag element. </param>
        private void CreateDragWindow(UIElement dragElement)
        {
            if (this.dragData == null)
            {
                return;
            }

            var dragElementFrameworkElement = dragElement as FrameworkElement;

            if (dragElementFrameworkElement == null)
            {
                return;
            }

            var dragSource = dragElementFrameworkElement.DataContext as IDragDropInfo;

            if (dragSource == null)
            {
                return;
            }

            var view = new DragWindow(dragSource);
            this.dragWindow = new Window
                             {
                                 WindowStyle = WindowStyle.None,
                                 AllowsTransparency = true,
                                 AllowDrop = false,
                                 Background = null,
                                 IsHitTestVisible = false,
                                 SizeToContent = SizeToContent.WidthAndHeight,
                                 Topmost = true,
                                 ShowInTaskbar = false,
                                 Focusable = false
                             };

            // The extended style can only be set once a native handle exists, which is why this
            // runs in SourceInitialized and not right after construction.
            this.dragWindow.SourceInitialized += (sender, e) =>
                {
                    var hwndSource = PresentationSource.FromVisual(this.dragWindow) as HwndSource;
                    if (hwndSource != null)
                    {
                        IntPtr handle = hwndSource.Handle;
                        int extendedStyle = Win32.GetWindowLong(handle, GwlExStyle);
                        // WS_EX_LAYERED together with WS_EX_TRANSPARENT makes the preview window
                        // ignore mouse input at the OS level, so drag events reach the window
                        // under the cursor instead of the floating preview. IsHitTestVisible alone
                        // only affects WPF hit testing, not OLE drag targets.
                        Win32.SetWindowLong(handle, GwlExStyle, extendedStyle | WsExLayered | WsExTransparent);
                    }
                };

            var dragWindowRectangle = new Rectangle
                                          {
                                              Width = view.Width,
                                              Height = view.Height,
                                              Fill = new VisualBrush(view)
                                          };

            this.dragWindow.Content = dragWindowRectangle;

            this.UpdateDragWindowLocation();
        }

        /// <summary>
        /// The create raster.
        /// </summary>
        private void CreateRaster()
        {
            var factory = new RasterItemFactory();
            IEnumerable<Tuple<Rect, object>> list = this.GetRectsFromItemControlItems(this.ItemsControl);

            IEnumerable<IRasterItem> rasterItems = factory.Create(list);
            this.rasterItemCollection.Create(rasterItems);
        }

        /// <summary>
        /// The destroy drag window.
        /// </summary>
        private void DestroyDragWindow()
        {
            if (this.dragWindow != null)
            {
                this.dragWindow.Close();
                this.dragWindow = null;
            }
        }

        /// <summary>
        /// The drag source preview mouse left button up.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The e. </param>
        private void DragSourcePreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.dragData = null;
            this.DestroyDragWindow();
        }

        /// <summary>
        /// The drag source preview mouse move.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The e. </param>
        private void DragSourcePreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!this.DragReady)
            {
                return;
            }

            if (this.dragData != null)
            {
                Point currentPosition = e.GetPosition(null);
                Vector diff = this.dragStart - currentPosition;

                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // A drag starts only once the pointer moves past the system minimum drag
                    // distance on either axis. This keeps plain clicks from becoming drags.
                    if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance || Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                    {
                        // DoDragManager is a static guard against re-entering while a drag start
                        // is already being set up in the same call chain. It is disposed at the
                        // end of this block, before the queued DoDragDrop runs.
                        using (DoDragManager dragManager = DoDragManager.Create())
                        {
                            if (!dragManager.DoingDragDrop)
                            {
                                // The QueryContinueDrag handler is detached again only in
                                // DoDragDrop's finally block. If CreateDragWindow returns without
                                // a window, this subscription stays attached.
                                this.dragSource.QueryContinueDrag += this.DragSourceQueryContinueDrag;

                                // Create the drag window if this hasnt already been done.
                                if (this.dragWindow == null || !this.dragWindow.IsLoaded)
                                {
                                    // Create the "preview" of element beeing dragged.
                                    this.CreateDragWindow(this.dragSource);

                                    if (this.dragWindow != null)
                                    {
                                        // Drag data is rebuilt here from the current selection,
                                        // because the selection may have changed between mouse
                                        // down and the start of the drag.
                                        this.SetDragData();

                                        var data = new DataObject(this.format.Name, this.dragData);

                                        // Finaly query the drag data.
                                        Dispatch.Action(() => this.DoDragDrop(data), DispatcherPriority.Loaded, true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The do drag drop.
        /// </summary>
        /// <param name="data"> The data. </param>
        private void DoDragDrop(DataObject data)
        {
            try
            {
                // The window must be shown before DoDragDrop, because DoDragDrop does not return
                // until the drag ends.
                this.dragWindow.Show();
                // DoDragDrop blocks with a nested message loop until the drop completes or is
                // cancelled. Any exception it raises is swallowed so the cleanup in finally always
                // runs.
                System.Windows.DragDrop.DoDragDrop(this.dragSource, data, DragDropEffects.Move | DragDropEffects.Copy | DragDropEffects.Link);
            }
            catch (Exception)
            {
            }
            finally
            {
                this.dragSource.QueryContinueDrag -= this.DragSourceQueryContinueDrag;
                this.DestroyDragWindow();
                this.dragData = null;
            }
        }

        /// <summary>
        /// The drag source query continue drag.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The e. </param>
        private void DragSourceQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            this.UpdateDragWindowLocation();
        }

        /// <summary>
        /// The drop target_ drag enter.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The e. </param>
        private void DropTargetDragEnter(object sender, DragEventArgs e)
        {
            this.locationTargetStateMachine.ExecuteTransition(LocationStateMachine.InputEvents.Enter);

            // The raster is rebuilt on every enter so item bounds match the current layout and
            // scroll position.
            this.CreateRaster();

            if (this.IsSenderMe(e.OriginalSource as FrameworkElement))
            {
                this.scopeStateMachine.ExecuteTransition(ScopeStateMachine.InputEvents.Enter);
            }
            else if (IsGhost(e.OriginalSource as FrameworkElement))
            {
                this.scopeStateMachine.ExecuteTransition(ScopeStateMachine.InputEvents.Enter);
            }
            else
            {
                this.scopeStateMachine.ExecuteTransition(ScopeStateMachine.InputEvents.Leave);
            }
        }

        /// <summary>
        /// The drop target_ drag leave.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The e. </param>
        private void DropTargetDragLeave(object sender, DragEventArgs e)
        {
            this.locationTargetStateMachine.ExecuteTransition(LocationStateMachine.InputEvents.Leave);
        }

        /// <summary>
        /// The drop target_ drag over.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The e. </param>
        private void DropTargetDragOver(object sender, DragEventArgs e)
        {
            if (this.ItemsControl != null)
            {
                this.CalculateGhost(e);
                e.Handled = true;
            }
        }

        /// <summary>
        /// The calculate ghost.
        /// </summary>
        /// <param name="e"> The e. </param>
        private void CalculateGhost(DragEventArgs e)
        {
            // DragOver is ignored while the ghost state machine is not ready, for example while a
            // removal or insertion is still waiting for a layout pass.
            if (!this.ghostStateMachine.IsReady())
            {
                return;
            }

            Point position = e.GetPosition(this.AssociatedObject);

            LinkedListNode<IRasterItem> node = this.rasterItemCollection.GetItem(position);

            DragDropOperations canDrop = this.GetSupportedOperation(e, node);

            switch (canDrop)
            {
                case DragDropOperations.Move:
                case DragDropOperations.Assign:
                case DragDropOperations.Unassign:
                case DragDropOperations.Activation:
                case DragDropOperations.Insert:
                    {
                        if (this.AreaCanShowGhost(node))
                        {
                            // First valid position: remember the cell and request a delayed show.
                            // Later positions either hide the ghost when the cell index changed,
                            // or re-request a show for the same cell, which keeps the delay from
                            // restarting while the ghost is already shown.
                            if (this.index.HasValue == false)
                            {
                                this.index = this.rasterItemCollection.GetIndex(node);
                                this.linkedListNode = node;
                                this.ghostStateMachine.ExecuteTransition(GhostStateMachine.InputEvents.Show);
                                this.supportedOperation = canDrop;
                            }
                            else
                            {
                                if (this.CheckRasterItemChanged(node))
                                {
                                    // index is cleared so the next DragOver treats the new cell as
                                    // a first show once the ghost has been removed.
                                    this.index = null;
                                    this.ghostStateMachine.ExecuteTransition(GhostStateMachine.InputEvents.RasterItemIndexChange);
                                }
                                else
                                {
                                    this.linkedListNode = node;
                                    this.ghostStateMachine.ExecuteTransition(GhostStateMachine.InputEvents.Show);
                                    this.supportedOperation = canDrop;
                                }
                            }
                        }
                        else
                        {
                            this.ghostStateMachine.ExecuteTransition(GhostStateMachine.InputEvents.Hide);
                            this.supportedOperation = DragDropOperations.None;
                        }

                        break;
                    }

                default:
                    {
                        this.ghostStateMachine.ExecuteTransition(GhostStateMachine.InputEvents.Hide);
                        this.supportedOperation = DragDropOperations.None;
                        break;
                    }
            }

            // Effects is derived from supportedOperation, which only changes above for operations
            // that can show a ghost. New, AssignNew and PassiveActivation always end up as None
            // here.
            this.SetDragDropEffect(e);
        }

        /// <summary>
        /// The drop target_ drop.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The e. </param>
        private void DropTargetDrop(object sender, DragEventArgs e)
        {
            var dropTargetFrameworkElement = sender as FrameworkElement;

            if (dropTargetFrameworkElement != null && e.Data.GetDataPresent(this.format.Name) && dropTargetFrameworkElement.AllowDrop)
            {
                var associatedFrameworkObject = this.AssociatedObject as FrameworkElement;
                if (associatedFrameworkObject != null)
                {
                    if (this.DropTarget != null)
                    {
                        object transferObject = this.GetDragData(e);

                        // Only serializable payloads, single or as a sequence, are passed to the
                        // drop target. Predecessor and successor are set only when the drop lands
                        // in an empty cell, otherwise both stay null.
                        if (transferObject is ISerializable || transferObject is IEnumerable<ISerializable>)
                        {
                            LinkedListNode<IRasterItem> node = this.rasterItemCollection.GetItem(e.GetPosition(this.AssociatedObject));

                            IPositionable predeccor = null;
                            IPositionable sucessor = null;

                            if (node != null && node.Value is EmptyRasterItem)
                            {
                                predeccor = GetPredeccor(node);
                                sucessor = this.GetSucessor(node);
                            }

                            // Dropped moves the scope out, which hides and removes the ghost
                            // before the target changes the collection.
                            this.scopeStateMachine.ExecuteTransition(ScopeStateMachine.InputEvents.Dropped);

                            var dragDropArgs = new DragDropOperationArgs(this.supportedOperation, transferObject, predeccor, sucessor, null);

                            this.DropTarget.ExecuteDrop(dragDropArgs);
                        }

                        this.supportedOperation = DragDropOperations.None;
                    }
                    else
                    {
                        // When there is no drop target and the host is not a view model, the event
                        // is left unhandled so it can bubble to an outer handler.
                        if (associatedFrameworkObject.DataContext is IViewModel == false)
                        {
                            e.Handled = false;
                            return;
                        }
                    }
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// The execute delay ghost show time out.
        /// </summary>
        private void ExecuteDelayGhostShowTimeOut()
        {
            this.ghostStateMachine.ExecuteTransition(GhostStateMachine.InputEvents.TimeOut);
        }

        /// <summary>
        /// The execute ghost index calculation.
        /// </summary>
        /// <param name="newNode"> The new node. </param>
        private void ExecuteGhostIndexCalculation(LinkedListNode<IRasterItem> newNode)
        {
            if (newNode != null)
            {
                if (newNode.Value is EmptyRasterItem)
                {
                    IPositionable predeccor = GetPredeccor(newNode);
                    IPositionable sucessor = this.GetSucessor(newNode);

                    this.ghostSmartIndex.SetNewIndex(predeccor, sucessor);
                }
            }
        }

        /// <summary>
        /// The execute time out.
        /// </summary>
        private void ExecuteTimeOut()
        {
            this.locationTargetStateMachine.ExecuteTransition(LocationStateMachine.InputEvents.TimeOut);
        }

        /// <summary>
        /// The get drag data.
        /// </summary>
        /// <param name="e"> The e. </param>
        /// <returns> The <see cref="object" /> . </returns>
        private object GetDragData(DragEventArgs e)
        {
            if (this.AssociatedObject.AllowDrop)
            {
                return e.Data.GetData(this.format.Name);
            }

            return null;
        }

        /// <summary>
        /// The get drag drop effect.
        /// </summary>
        /// <param name="value"> The canDrop. </param>
        /// <returns> The <see cref="DragDropEffects" /> . </returns>
        private DragDropEffects GetDragDropEffect(DragDropOperations value)
        {
            switch (value)
            {
                case DragDropOperations.New:
                    return DragDropEffects.Copy;
                case DragDropOperations.Move:
                    return DragDropEffects.Move;
                case DragDropOperations.AssignNew:
                    return DragDropEffects.Copy;
                case DragDropOperations.Assign:
                    return DragDropEffects.Move;
                case DragDropOperations.Unassign:
                    return DragDropEffects.Copy;
                case DragDropOperations.PassiveActivation:
                    return DragDropEffects.Link;
                case DragDropOperations.Activation:
                    return DragDropEffects.Link;
                case DragDropOperations.None:
                    return DragDropEffects.None;
                default:
                    return DragDropEffects.None;
            }
        }

        /// <summary>
        /// The get rects from item control items.
        /// </summary>
        /// <param name="targetControl"> The target control. </param>
        /// <returns> The <see cref="IEnumerable" /> . </returns>
        private IEnumerable<Tuple<Rect, object>> GetRectsFromItemControlItems(ItemsControl targetControl)
        {
            IList<Tuple<Rect, object>> rects = new List<Tuple<Rect, object>>();
            if (targetControl != null)
            {
                for (int i = 0; i < targetControl.Items.Count; i++)
                {
                    // Containers that are not generated, for example virtualised items, return
                    // null and are left out of the raster.
                    var container = targetControl.ItemContainerGenerator.ContainerFromIndex(i) as UIElement;
                    if (container != null)
                    {
                        var listViewItem = container as ListViewItem;

                        if (listViewItem != null && listViewItem.DataContext is IViewModel)
                        {
                            // Bounds are in the items control's coordinates. Position lookups must
                            // use the same space, and they use the associated object, so the two
                            // are expected to match.
                            Rect contItemBounds = listViewItem.TransformToVisual(targetControl).TransformBounds(new Rect(new Point(0.0, 0.0), listViewItem.RenderSize));

                            rects.Add(new Tuple<Rect, object>(contItemBounds, listViewItem.DataContext));
                        }
                    }
                }
            }

            return rects;
        }

        /// <summary>
        /// The get sucessor.
        /// </summary>
        /// <param name="rasterItem"> The raster item. </param>
        /// <returns> The <see cref="IPositionable" /> . </returns>
        private IPositionable GetSucessor(LinkedListNode<IRasterItem> rasterItem)
        {
            if (rasterItem != null)
            {
                var next = rasterItem.Next;
                if (next != null)
                {
                    var nextNode = next.Value as UielementRasterItem;
                    if (nextNode != null)
                    {
                        return nextNode.DataContext as IPositionable;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The get supported operation.
        /// </summary>
        /// <param name="dragEventArgs"> The drag event args. </param>
        /// <param name="rasterItemNode"> The raster item node. </param>
        /// <returns> The <see cref="DragDropOperations" /> . </returns>
        private DragDropOperations GetSupportedOperation(DragEventArgs dragEventArgs, LinkedListNode<IRasterItem> rasterItemNode)
        {
            object dragTransferObject = this.GetDragData(dragEventArgs);
            if (dragTransferObject is ISerializable || dragTransferObject is IEnumerable<ISerializable>)
            {
                return this.SetCanDropOperationArgs(dragTransferObject, rasterItemNode);
            }

            return DragDropOperations.None;
        }

        /// <summary>
        ///     initialize controll for Drag Drop.
        /// </summary>
        private void InitializeDragSource(bool addHandlers)
        {
            if (this.AssociatedObject != null)
            {
                if (addHandlers)
                {
                    this.AssociatedObject.MouseLeftButtonDown += this.DragSourcePreviewMouseLeftButtonDown;
                    this.AssociatedObject.PreviewMouseLeftButtonUp += this.DragSourcePreviewMouseLeftButtonUp;
                    this.AssociatedObject.PreviewMouseMove += this.DragSourcePreviewMouseMove;

                    // Allow draging.
                    this.AssociatedObject.AllowDrop = true;
                }
                else
                {
                    this.AssociatedObject.MouseLeftButtonDown -= this.DragSourcePreviewMouseLeftButtonDown;
                    this.AssociatedObject.PreviewMouseLeftButtonUp -= this.DragSourcePreviewMouseLeftButtonUp;
                    this.AssociatedObject.PreviewMouseMove -= this.DragSourcePreviewMouseMove;
                }
            }
        }

        /// <summary>
        ///     The initialize drop target.
        /// </summary>
        private void InitializeDropTarget(bool addHandlers)
        {
            if (this.AssociatedObject != null)
            {
                if (addHandlers)
                {
                    this.AssociatedObject.Drop += this.DropTargetDrop;
                    this.AssociatedObject.DragEnter += this.DropTargetDragEnter;
                    this.AssociatedObject.DragOver += this.DropTargetDragOver;
                    this.AssociatedObject.DragLeave += this.DropTargetDragLeave;

                    this.AssociatedObject.LayoutUpdated += this.AssociatedObjectLayoutUpdated;
                    this.AssociatedObject.AllowDrop = true;

                    if (this.ItemsControl != null)
                    {
                        this.SetUpScopeStateMachine();
                        this.SetupGhostStateMachine();
                        this.SetupLocationStateMachine();
                    }
                }
                else
                {
                    // Removing subscriptions.
                    this.AssociatedObject.Drop -= this.DropTargetDrop;
                    this.AssociatedObject.DragEnter -= this.DropTargetDragEnter;
                    this.AssociatedObject.DragOver -= this.DropTargetDragOver;
                    this.AssociatedObject.DragLeave -= this.DropTargetDragLeave;
                    this.AssociatedObject.LayoutUpdated -= this.AssociatedObjectLayoutUpdated;

                    // AllowDrop is reset only for the drop target role. The drag source role also
                    // sets it to true but leaves it as is on detach.
                    this.AssociatedObject.AllowDrop = false;
                }
            }
        }

        /// <summary>
        /// The is my event.
        /// </summary>
        /// <param name="originalSource"> The original source. </param>
        /// <returns> The <see cref="bool" /> . </returns>
        private bool IsSenderMe(object originalSource)
        {
            List<Control> list = UiHelper.GetVisualParents<Control>(originalSource as FrameworkElement);

            // AssignedControl means "this" in this scope..
            Control itemsControl = list.FirstOrDefault(p => p.GetType() == this.AssignedControl.GetType());

            return itemsControl != null && ReferenceEquals(itemsControl, this.AssignedControl);
        }

        /// <summary>
        /// The remove ghost.
        /// </summary>
        private void RemoveGhost()
        {
            if (this.PreviewEnabledTargetCollection != null)
            {
                this.PreviewEnabledTargetCollection.RemoveGhost();
            }
        }

        /// <summary>
        /// The set can drop operation args.
        /// </summary>
        /// <param name="transferObject"> The transfer object. </param>
        /// <param name="rasterItemNode"> The raster item node. </param>
        /// <returns> The <see cref="DragDropOperations" /> . </returns>
        private DragDropOperations SetCanDropOperationArgs(object transferObject, LinkedListNode<IRasterItem> rasterItemNode)
        {
            if (this.DropTarget != null)
            {
                // The target decides the operation from the payload and its neighbours. The
                // operation passed in is always None, since this is only a query.
                return this.DropTarget.CanDrop(new DragDropOperationArgs(DragDropOperations.None, transferObject, GetPredeccor(rasterItemNode), this.GetSucessor(rasterItemNode), this.TargetCollection));
            }

            return DragDropOperations.None;
        }

        /// <summary>
        ///     Sets the drag drop effects depending on the selected target.
        /// </summary>
        private void SetDragDropEffect(DragEventArgs e)
        {
            e.Effects = this.GetDragDropEffect(this.supportedOperation);
        }

        /// <summary>
        /// The set up scope state machine.
        /// </summary>
        private void SetUpScopeStateMachine()
        {
            this.scopeStateMachine.AddTransition(new MealyTransition(ScopeStateMachine.InputEvents.Enter, ScopeStateMachine.States.OutOfScope, ScopeStateMachine.States.InScope));

            this.scopeStateMachine.AddTransition(
                new MealyTransition(
                    ScopeStateMachine.InputEvents.Leave,
                    ScopeStateMachine.States.InScope,
                    ScopeStateMachine.States.OutOfScope,
                    () => this.ghostStateMachine.ExecuteTransition(GhostStateMachine.InputEvents.Hide)));

            this.scopeStateMachine.AddTransition(
                new MealyTransition(
                    ScopeStateMachine.InputEvents.Dropped,
                    ScopeStateMachine.States.InScope,
                    ScopeStateMachine.States.OutOfScope,
                    () => this.ghostStateMachine.ExecuteTransition(GhostStateMachine.InputEvents.Hide)));
        }

        /// <summary>
        /// The setup ghost state machine.
        /// </summary>
        private void SetupGhostStateMachine()
        {
            // Ghost states cycle Hide, then Delay on Show, then WaitForShow on TimeOut when the
            // ghost is inserted, then Show on Update after layout. Removal goes through
            // WaitForHide back to Hide on the next Update. Each Update rebuilds the raster,
            // because inserting or removing the ghost moves the items.
            this.ghostStateMachine.AddTransition(new MealyTransition(GhostStateMachine.InputEvents.Enter, GhostStateMachine.States.Hide, GhostStateMachine.States.Hide, this.CreateRaster));

            this.ghostStateMachine.AddTransition(new MealyTransition(GhostStateMachine.InputEvents.Update, GhostStateMachine.States.WaitForHide, GhostStateMachine.States.Hide, this.CreateRaster));

            this.ghostStateMachine.AddTransition(new MealyTransition(GhostStateMachine.InputEvents.Update, GhostStateMachine.States.WaitForShow, GhostStateMachine.States.Show, this.CreateRaster));

            this.ghostStateMachine.AddTransition(new MealyTransition(GhostStateMachine.InputEvents.Show, GhostStateMachine.States.Hide, GhostStateMachine.States.Delay, this.StartDelayGhostShowTimer));

            this.ghostStateMachine.AddTransition(
                new MealyTransition(
                    GhostStateMachine.InputEvents.TimeOut,
                    GhostStateMachine.States.Delay,
                    GhostStateMachine.States.WaitForShow,
                    () =>
                        {
                            this.CalculateNewGhostSmartIndex(this.linkedListNode);
                            this.AddGhost();
                        }));

            this.ghostStateMachine.AddTransition(new MealyTransition(GhostStateMachine.InputEvents.RasterItemIndexChange, GhostStateMachine.States.Show, GhostStateMachine.States.WaitForHide, this.RemoveGhost));

            this.ghostStateMachine.AddTransition(new MealyTransition(GhostStateMachine.InputEvents.Hide, GhostStateMachine.States.Show, GhostStateMachine.States.WaitForHide, this.RemoveGhost));

            // Hiding during the delay just cancels. The pending TimeOut then has no transition
            // from Hide.
            this.ghostStateMachine.AddTransition(new MealyTransition(GhostStateMachine.InputEvents.Hide, GhostStateMachine.States.Delay, GhostStateMachine.States.Hide));

            this.ghostStateMachine.AddTransition(new MealyTransition(GhostStateMachine.InputEvents.Hide, GhostStateMachine.States.WaitForShow, GhostStateMachine.States.WaitForHide, this.RemoveGhost));
        }

        /// <summary>
        /// The setup location state machine.
        /// </summary>
        private void SetupLocationStateMachine()
        {
            this.locationTargetStateMachine.AddTransition(
                new MealyTransition(
                    LocationStateMachine.InputEvents.Enter,
                    LocationStateMachine.States.Outside,
                    LocationStateMachine.States.Over,
                    () => this.ghostStateMachine.ExecuteTransition(GhostStateMachine.InputEvents.Enter)));

            this.locationTargetStateMachine.AddTransition(
                new MealyTransition(
                    LocationStateMachine.InputEvents.Enter,
                    LocationStateMachine.States.WaitGoOut,
                    LocationStateMachine.States.Over,
                    () => this.ghostStateMachine.ExecuteTransition(GhostStateMachine.InputEvents.Enter)));

            // Leave does not end scope at once. DragLeave also fires when moving between child
            // elements, and a following Enter within the 100 ms brings the state back to Over
            // before the timeout is acted on.
            this.locationTargetStateMachine.AddTransition(new MealyTransition(LocationStateMachine.InputEvents.Leave, LocationStateMachine.States.Over, LocationStateMachine.States.WaitGoOut, this.StartTimer));

            this.locationTargetStateMachine.AddTransition(
                new MealyTransition(
                    LocationStateMachine.InputEvents.TimeOut,
                    LocationStateMachine.States.WaitGoOut,
                    LocationStateMachine.States.Outside,
                    () => this.scopeStateMachine.ExecuteTransition(ScopeStateMachine.InputEvents.Leave)));
        }

        /// <summary>
        /// The start delay ghost show timer.
        /// </summary>
        private void StartDelayGhostShowTimer()
        {
            // The UI scheduler is captured while still on the UI thread, so the timeout transition
            // is later marshalled back to it. Both timers share this field, and the last one
            // started wins.
            this.uiTask = TaskScheduler.FromCurrentSynchronizationContext();
            new TaskFactory().StartNew(this.TaskDelayGhostShowTimeOut, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
        }

        /// <summary>
        /// The start timer.
        /// </summary>
        private void StartTimer()
        {
            this.uiTask = TaskScheduler.FromCurrentSynchronizationContext();
            new TaskFactory().StartNew(this.TaskTimeOut, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
        }

        /// <summary>
        /// The task delay ghost show time out.
        /// </summary>
        private void TaskDelayGhostShowTimeOut()
        {
            // A background thread sleeps for GhostDelay ms before the placeholder appears, so
            // quick passes over a gap do not make the list jump.
            Thread.Sleep(GhostDelay);
            new TaskFactory().StartNew(this.ExecuteDelayGhostShowTimeOut, CancellationToken.None, TaskCreationOptions.None, this.uiTask);
        }

        /// <summary>
        /// The task time out.
        /// </summary>
        private void TaskTimeOut()
        {
            Thread.Sleep(100);
            new TaskFactory().StartNew(this.ExecuteTimeOut, CancellationToken.None, TaskCreationOptions.None, this.uiTask);
        }

        /// <summary>
        /// The update window location.
        /// </summary>
        private void UpdateDragWindowLocation()
        {
            if (this.dragWindow != null)
            {
                Win32.Point point;

                if (!Win32.GetCursorPos(out point))
                {
                    return;
                }

                float dpiX;
                float dpiY;

                // Get the dpi value e.g. 124% size for sresolution.
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
                {
                    dpiX = graphics.DpiX;
                    dpiY = graphics.DpiY;
                }

                // Win32.GetCursorPos gives physical pixels, while Window.Left/Top are in 96-dpi
                // device-independent units, so each axis is scaled by 96/dpi. Example: cursor X
                // 1240 at 124 dpi gives 1240 * 96 / 124 = 960, minus 1 places the preview at 959.
                // The +25 on Top keeps the preview below the cursor tip instead of under the
                // hotspot.
                this.dragWindow.Left = (point.X * 96 / dpiX) - 1;
                this.dragWindow.Top = (point.Y * 96 / dpiY) + 25;
            }
        }

        /// <summary>
        /// The do drag manager.
        /// </summary>
        private class DoDragManager : IDisposable
        {
            /// <summary>
            /// The doing drag drop.
            /// </summary>
            private bool doingDragDrop;

            /// <summary>
            /// The instance.
            /// </summary>
            private static DoDragManager instance;

            /// <summary>
            /// Gets a value indicating whether doing drag drop.
            /// </summary>
            public bool DoingDragDrop
            {
                get
                {
                    return this.doingDragDrop;
                }
            }

            /// <summary>
            /// The create.
            /// </summary>
            /// <returns> The <see cref="DoDragManager" /> . </returns>
            public static DoDragManager Create()
            {
                // The first Create in a drag gesture returns a fresh instance with DoingDragDrop
                // false. A nested Create while that instance is still alive returns it with
                // DoingDragDrop true. Dispose clears the static instance, so each using block that
                // runs to completion allows a new drag on the next mouse move.
                if (instance == null)
                {
                    instance = new DoDragManager();
                    return instance;
                }

                instance.doingDragDrop = true;
                return instance;
            }

            /// <summary>
            /// The dispose.
            /// </summary>
            public void Dispose()
            {
                this.doingDragDrop = false;
                // Clearing the static instance lets the next Create start a fresh manager with
                // DoingDragDrop false.
                instance = null;
            }
        }
    }
}
