/*
 * Implements a WPF tile list view whose mouse, drop and collection-change handling is routed to an
 * ITileViewSelectionController, together with the item container used for each tile. Only the list
 * view marked as structure root handles clicks: its preview mouse handlers find the tile under the
 * pointer, move keyboard focus to it and ask the controller to update the selection. A click on a
 * tile that is already part of a multi-selection is held back until mouse-up, so the selection
 * survives a drag and is only changed when the pointer stayed inside the system drag threshold.
 * Dependency property callbacks push settings and the bound selection list into the controller,
 * and the root creates a default controller when none is set. Each tile copies its Depth and
 * container name from the list view, binds its open and change-icon commands to keys and gestures,
 * and plays a zoom-in storyboard before running the open command.
 */
namespace Selsatia.Sollemex.CustomControls
{ 
    using System;
    using System.Collections;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;
    using Selsatia.Sollemex.Interactivity;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;
    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

    public class SelsatiaListViewTile : ListView
    {
        /// <summary>
        /// Changing this value writes it into SelectionController, so a controller must already be
        /// assigned when the property changes.
        /// </summary>
        public static readonly DependencyProperty AutoSelectAddedItemsProperty = DependencyProperty.Register("AutoSelectAddedItems", typeof(bool), typeof(SelsatiaListViewTile), new PropertyMetadata(false, AutoSelectAddedItemsChanged));
        /// <summary>
        /// Changing this value writes it straight into SelectionController, so a controller must
        /// already be assigned.
        /// </summary>
        public static readonly DependencyProperty AutoselectMultiselectDragDropProperty = DependencyProperty.Register("AutoselectMultiselectDragDrop", typeof(bool), typeof(SelsatiaListViewTile), new PropertyMetadata(false, AutoSelectMultiSelectDragDropChanged));
        /// <summary>
        /// When true, moving over a tile with the left button pressed while more than one item is
        /// selected collapses the selection to that tile.
        /// </summary>
        public static readonly DependencyProperty ClearMultiSelectionOnDragProperty = DependencyProperty.Register("ClearMultiSelectionOnDrag", typeof(bool), typeof(SelsatiaListViewTile), new PropertyMetadata(false));
        /// <summary>
        /// Filled in when the template is applied, with the lowercase name of the first UserControl
        /// ancestor whose name contains "container"; item tiles copy this value.
        /// </summary>
        public static readonly DependencyProperty ContainerControlNameProperty = DependencyProperty.Register("ContainerControlName", typeof(string), typeof(SelsatiaListViewTile), new PropertyMetadata(string.Empty));
        /// <summary>
        /// Given to each container as it is created and passed to the controller with every added
        /// or removed batch of items.
        /// </summary>
        public static readonly DependencyProperty DepthProperty = DependencyProperty.Register("Depth", typeof(int), typeof(SelsatiaListViewTile), new PropertyMetadata(0));
        /// <summary>
        /// Setting this moves keyboard focus to the selected tile whose Content is the same
        /// instance as the new value.
        /// </summary>
        public static readonly DependencyProperty FocusedElementProperty = DependencyProperty.Register("FocusedElement", typeof(IStructureItem), typeof(SelsatiaListViewTile), new PropertyMetadata(null, OnRefreshFocus));
        public static readonly DependencyProperty IsSingleSelectBigTilesEnabledProperty = DependencyProperty.Register("IsSingleSelectBigTilesEnabled", typeof(bool), typeof(SelsatiaListViewTile), new PropertyMetadata(false));
        /// <summary>
        /// Only a root list view handles selection clicks; setting it to true creates a default
        /// controller if none is assigned.
        /// </summary>
        public static readonly DependencyProperty IsStructureRootProperty = DependencyProperty.Register("IsStructureRoot", typeof(bool), typeof(SelsatiaListViewTile), new PropertyMetadata(false, OnRootChanged));
        /// <summary>
        /// Kept equal to the scroll viewer's vertical offset and used to restore that offset the
        /// next time the template is applied.
        /// </summary>
        public static readonly DependencyProperty ScrollPositionProperty = DependencyProperty.Register("ScrollPosition", typeof(double), typeof(SelsatiaListViewTile), new PropertyMetadata(0d));
        /// <summary>
        /// On the root, a new list is passed to the controller and may set the controller's
        /// starting depth; see SelectedStructureItemsChanged.
        /// </summary>
        public static readonly DependencyProperty SelectedStructureItemsProperty = DependencyProperty.Register("SelectedStructureItems", typeof(IList), typeof(SelsatiaListViewTile), new PropertyMetadata(null, SelectedStructureItemsChanged));
        public static readonly DependencyProperty SelectionControllerProperty = DependencyProperty.Register("SelectionController", typeof(ITileViewSelectionController), typeof(SelsatiaListViewTile), new PropertyMetadata(null));
        public static readonly DependencyProperty AllSelectedItemsProperty = DependencyProperty.Register("AllSelectedItems", typeof(ObservableCollection<object>), typeof(SelsatiaListViewTile), new PropertyMetadata(null));

        /// <summary>
        /// Set on mouse-down over a tile that is already one of several selected items; the next
        /// mouse-up then decides whether the click still changes the selection.
        /// </summary>
        private bool checkMouseUp;
        private ScrollViewer scrollViewer;
        /// <summary>
        /// Position of that deferred mouse-down, compared on mouse-up against the system drag
        /// distances.
        /// </summary>
        private Point startPoint;

        public bool AutoSelectAddedItems
        {
            get { return (bool)GetValue(AutoSelectAddedItemsProperty); }
            set { SetValue(AutoSelectAddedItemsProperty, value); }
        }

        public bool AutoselectMultiselectDragDrop
        {
            get { return (bool)GetValue(AutoselectMultiselectDragDropProperty); }
            set { SetValue(AutoselectMultiselectDragDropProperty, value); }
        }

        public bool ClearMultiSelectionOnDrag
        {
            get { return (bool)GetValue(ClearMultiSelectionOnDragProperty); }
            set { SetValue(ClearMultiSelectionOnDragProperty, value); }
        }

        public string ContainerControlName
        {
            get { return (string)GetValue(ContainerControlNameProperty); }
            set { SetValue(ContainerControlNameProperty, value); }
        }

        public int Depth
        {
            get { return (int)GetValue(DepthProperty); }
            set { SetValue(DepthProperty, value); }
        }

        public IStructureItem FocusedElement
        {
            get { return (IStructureItem)GetValue(FocusedElementProperty); }
            set { SetValue(FocusedElementProperty, value); }
        }

        public bool IsSingleSelectBigTilesEnabled
        {
            get { return (bool)GetValue(IsSingleSelectBigTilesEnabledProperty); }
            set { SetValue(IsSingleSelectBigTilesEnabledProperty, value); }
        }

        public bool IsStructureRoot
        {
            get { return (bool)GetValue(IsStructureRootProperty); }
            set { SetValue(IsStructureRootProperty, value); }
        }

        public double ScrollPosition
        {
            get { return (double)GetValue(ScrollPositionProperty); }
            set { SetValue(ScrollPositionProperty, value); }
        }

        public IList SelectedStructureItems
        {
            get { return (IList)GetValue(SelectedStructureItemsProperty); }
            set { SetValue(SelectedStructureItemsProperty, value); }
        }

        public ITileViewSelectionController SelectionController
        {
            get { return (ITileViewSelectionController)GetValue(SelectionControllerProperty); }
            set { SetValue(SelectionControllerProperty, value); }
        }

        public ObservableCollection<object> AllSelectedItems
        {
            get { return (ObservableCollection<object>)GetValue(AllSelectedItemsProperty); }
            set { SetValue(AllSelectedItemsProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            // Container name and scroll restoration are set up before the base template logic
            // runs.
            SelsatiaListViewTileLoaded();
            base.OnApplyTemplate();
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            // Depth is copied only once, when the container is created, so later Depth changes do
            // not reach containers that already exist.
            return new SelsatiaListViewItemTile { Depth = Depth };
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is SelsatiaListViewItemTile;
        }

        protected override void OnDrop(DragEventArgs e)
        {
            SelectionController.ProcessDrop();
            base.OnDrop(e);
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            // Re-assigning the same source does nothing, which avoids subscribing to its
            // CollectionChanged a second time.
            if (oldValue == newValue)
            {
                return;
            }

            if (IsStructureRoot)
            {
                // The controller receives the new source before the base class regenerates
                // containers.
                SelectionController.ItemsSource = newValue;
            }

            base.OnItemsSourceChanged(oldValue, newValue);

            // The subscription moves from the old collection to the new one, so only the current
            // source forwards additions and removals.
            var oldCollection = oldValue as INotifyCollectionChanged;
            if (oldCollection != null)
            {
                oldCollection.CollectionChanged -= ItemsSourceCollectionChanged;
            }

            var newCollection = newValue as INotifyCollectionChanged;
            if (newCollection != null)
            {
                newCollection.CollectionChanged += ItemsSourceCollectionChanged;
            }
        }

        /// <summary>
        /// Empty override: the base mouse-down handling is not run, and clicks are handled by the
        /// preview handlers below.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Pointer over an open menu or a scroll bar: only the base behaviour runs.
            if (IsMouseOverOpenedMenu(e.OriginalSource) || UiHelper.GetVisualParent<ScrollBar>(Mouse.DirectlyOver, null) != null)
            {
                base.OnMouseMove(e);
                return;
            }

            if (SelectionController != null && SelectionController.SelectedStructureItems.Count > 1 && e.LeftButton == MouseButtonState.Pressed && ClearMultiSelectionOnDrag)
            {
                SelsatiaListViewItemTile tile;
                // With no tile under the pointer, ExtractItem clears the selection and runs the
                // base handler.
                var item = ExtractItem(e, out tile, base.OnMouseMove);
                if (item != null && SelectionController.SelectedStructureItems.Contains(item))
                {
                    SelectionController.ClearSelection();
                    item.IsSelected = true;
                }
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Clicks on menus, scroll bars, buttons and text boxes are passed on unchanged so those
        /// controls keep working inside tiles.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (IsMouseOverOpenedMenu(e.OriginalSource)
                || UiHelper.GetVisualParent<ScrollBar>(Mouse.DirectlyOver, null) != null
                || UiHelper.GetVisualParent<SelsatiaButton>(Mouse.DirectlyOver, null) != null
                || UiHelper.GetVisualParent<TextBox>(Mouse.DirectlyOver, null) != null)
            {
                base.OnPreviewMouseLeftButtonDown(e);
                return;
            }

            if (IsStructureRoot)
            {
                // Any deferred click left over from an earlier press is discarded.
                checkMouseUp = false;
                SelsatiaListViewItemTile tile;
                var item = ExtractItem(e, out tile, base.OnPreviewMouseLeftButtonDown);
                if (item == null)
                {
                    base.OnPreviewMouseLeftButtonDown(e);
                    return;
                }

                // Clicking a tile that is already selected does not change the selection
                // immediately; with several items selected the decision is deferred to mouse-up so
                // that a drag keeps them all.
                if (SelectionController.SelectedStructureItems.Contains(item))
                {
                    if (SelectionController.SelectedStructureItems.Count > 1)
                    {
                        // With single-select big tiles enabled, a press on a depth-0 tile is not
                        // deferred, so mouse-up leaves the selection as it is.
                        if (!IsSingleSelectBigTilesEnabled || tile.Depth != 0)
                        {
                            checkMouseUp = true;
                            startPoint = e.GetPosition(this);
                        }
                    }

                    base.OnPreviewMouseLeftButtonDown(e);
                    return;
                }

                // A tile that is not yet selected is handed to the controller at once, together
                // with the current modifier keys and the tile's depth.
                SelectionController.ProcessSelection(item, Keyboard.Modifiers, tile.Depth, IsSingleSelectBigTilesEnabled, false);
            }

            base.OnPreviewMouseLeftButtonDown(e);
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // For text runs, menu items, buttons and text boxes the method returns without running
            // the base handler at all.
            if (e.OriginalSource is Run
                || UiHelper.GetVisualParent<MenuItem>(Mouse.DirectlyOver, null) != null
                || UiHelper.GetVisualParent<SelsatiaButton>(Mouse.DirectlyOver, null) != null
                || UiHelper.GetVisualParent<TextBox>(Mouse.DirectlyOver, null) != null)
            {
                return;
            }

            if (IsStructureRoot)
            {
                SelsatiaListViewItemTile tile;
                var item = ExtractItem(e, out tile, base.OnPreviewMouseLeftButtonUp);
                if (item == null)
                {
                    return;
                }

                // The deferred selection from mouse-down only happens if the pointer barely moved;
                // with a threshold of 4 pixels, a press at (100,50) and release at (102,49) give a
                // difference of (-2,1), both within range, so the click selects.
                if (checkMouseUp)
                {
                    checkMouseUp = false;
                    var position = e.GetPosition(this);
                    var diff = startPoint - position;
                    if (Math.Abs(diff.X) <= SystemParameters.MinimumHorizontalDragDistance && Math.Abs(diff.Y) <= SystemParameters.MinimumVerticalDragDistance)
                    {
                        SelectionController.ProcessSelection(item, Keyboard.Modifiers, tile.Depth, IsSingleSelectBigTilesEnabled, false);
                    }
                }
            }

            base.OnPreviewMouseLeftButtonUp(e);
        }

        protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            if (IsStructureRoot)
            {
                SelsatiaListViewItemTile tile;
                // The item may be null when the pointer is not over a tile; in that case the
                // selection has already been cleared and the controller is told with null.
                var item = ExtractItem(e, out tile, base.OnPreviewMouseRightButtonDown);
                SelectionController.HandleContextMenuOpenedOnItem(item);
            }

            base.OnPreviewMouseRightButtonDown(e);
        }

        private static void AutoSelectAddedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var listView = d as SelsatiaListViewTile;
            if (listView == null)
            {
                return;
            }

            // Cast is safe because the property is registered as bool.
            listView.SelectionController.AutoSelectAddedItems = (bool)e.NewValue;
        }

        private static void AutoSelectMultiSelectDragDropChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var listView = d as SelsatiaListViewTile;
            if (listView == null)
            {
                return;
            }

            listView.SelectionController.AutoselectMultiselectDragDrop = (bool)e.NewValue;
        }

        private static void OnRefreshFocus(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var listView = d as SelsatiaListViewTile;
            if (listView == null)
            {
                return;
            }

            // Content is compared by reference, and only tiles that are already selected are
            // considered.
            var tile = UiHelper.GetVisualChildren<SelsatiaListViewItemTile>(listView).FirstOrDefault(c => c.IsSelected && c.Content == e.NewValue);
            if (tile == null)
            {
                return;
            }

            FocusManager.SetFocusedElement(listView, tile);
            Keyboard.Focus(tile);
        }

        private static void OnRootChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var listView = d as SelsatiaListViewTile;
            if (listView == null)
            {
                return;
            }

            // A controller assigned before IsStructureRoot becomes true is kept and not replaced.
            if (listView.IsStructureRoot && listView.SelectionController == null)
            {
                listView.SelectionController = new TileViewSelectionController();
            }
        }

        private static void SelectedStructureItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var listView = d as SelsatiaListViewTile;
            if (listView == null)
            {
                return;
            }

            // Non-root list views do not pass their selection on.
            if (!listView.IsStructureRoot)
            {
                return;
            }

            // The same list instance is not written twice, so the controller's own update does not
            // loop back through here.
            if (listView.SelectionController.SelectedStructureItems == e.NewValue)
            {
                return;
            }

            listView.SelectionController.SelectedStructureItems = (IList)e.NewValue;
            // A null or empty list ends the method here and leaves the depth as it is.
            if (listView.SelectionController.SelectedStructureItems == null || listView.SelectionController.SelectedStructureItems.Count == 0)
            {
                return;
            }

            // Only the first selected item is checked: a top-level match stops the search and
            // leaves the depth unchanged, while a direct child of a top-level item sets depth 1.
            // For a source [A, B] with B.Children = [C] and selection [C], the loop skips A, finds
            // C under B and calls InitDepth(1). Deeper items or items missing from the source make
            // no call.
            var items = listView.SelectionController.ItemsSource.OfType<IStructureItem>().ToArray();
            var first = listView.SelectionController.SelectedStructureItems.OfType<IStructureItem>().FirstOrDefault();
            foreach (var item in items)
            {
                if (item == first)
                {
                    return;
                }

                if (item.Children != null && item.Children.Any(child => child == first))
                {
                    listView.SelectionController.InitDepth(1);
                    return;
                }
            }
        }

        /// <summary>
        /// Finds the tile containing the event source and focuses it. With no tile, the selection
        /// is cleared, the supplied base handler runs and null is returned. A tile whose
        /// DataContext is not an IStructureItem also returns null, but then focus still moves, the
        /// selection is kept and the handler is not called.
        /// </summary>
        private IStructureItem ExtractItem<T>(T e, out SelsatiaListViewItemTile item, Action<T> action) where T : MouseEventArgs
        {
            item = UiHelper.GetVisualParent<SelsatiaListViewItemTile>(e.OriginalSource, null);
            if (item == null)
            {
                SelectionController.ClearSelection();
                action(e);
                return null;
            }

            FocusManager.SetFocusedElement(this, item);
            Keyboard.Focus(item);
            return item.DataContext as IStructureItem;
        }

        private void SelsatiaListViewTileLoaded()
        {
            // The name is stored in lowercase, so tiles and bindings see the lowercased form.
            var container = UiHelper.GetVisualParents<UserControl>(this, null).FirstOrDefault(parent => parent.Name.ToLowerInvariant().Contains("container"));
            if (container != null)
            {
                ContainerControlName = container.Name.ToLowerInvariant();
            }

            scrollViewer = UiHelper.GetVisualChild<ScrollViewer>(this);
            if (scrollViewer == null)
            {
                return;
            }

            // The stored offset is applied at ContextIdle priority so layout has produced the
            // items before scrolling; a zero offset needs no restoration.
            var pos = ScrollPosition;
            if (!pos.Equals(0d))
            {
                Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() => scrollViewer.ScrollToVerticalOffset(pos)));
            }

            // From this point every scroll change writes the current offset back to
            // ScrollPosition.
            scrollViewer.ScrollChanged += (o, eventArgs) => ScrollPosition = scrollViewer.VerticalOffset;
        }

        private bool IsMouseOverOpenedMenu(object originalSource)
        {
            // A text Run is treated like an open menu, so text clicks are not taken as tile
            // clicks.
            if (originalSource is Run)
            {
                return true;
            }

            var menuItem = UiHelper.GetVisualParent<MenuItem>(Mouse.DirectlyOver, null);
            // The menu item named "menuItemBevelWheel" does not count as an open menu.
            return menuItem != null && menuItem.Name != "menuItemBevelWheel";
        }

        private void ItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are forwarded; Replace, Move and Reset produce no controller
            // call, and entries that are not IStructureItem are dropped from each batch.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    SelectionController.ItemsAdded(e.NewItems.OfType<IStructureItem>().ToList(), Depth);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    SelectionController.ItemsRemoved(e.OldItems.OfType<IStructureItem>().ToList(), Depth);
                    break;
            }
        }
    }

    /// <summary>
    /// Container for one tile, created by SelsatiaListViewTile; tiles can contain further tile list
    /// views, which ZoomInStoryBoardCompleted relies on when it looks for an enclosing tile.
    /// </summary>
    public class SelsatiaListViewItemTile : ListViewItem
    {
        /// <summary>
        /// Binds two-way by default, so a binding on this property can push the copied container
        /// name back to its source.
        /// </summary>
        public static readonly DependencyProperty ContainerControlNameProperty = DependencyProperty.Register("ContainerControlName", typeof(string), typeof(SelsatiaListViewItemTile), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        private Storyboard zoomInStoryBoard;
        private RelayCommand zoomInCommand;
        private RelayCommand changeIconCommand;

        static SelsatiaListViewItemTile()
        {
            // Points the default style key at this type so its own theme style is used instead of
            // the ListViewItem style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SelsatiaListViewItemTile), new FrameworkPropertyMetadata(typeof(SelsatiaListViewItemTile)));
        }

        public string ContainerControlName
        {
            get { return (string)GetValue(ContainerControlNameProperty); }
            set { SetValue(ContainerControlNameProperty, value); }
        }

        public UIElement FirstChild
        {
            get { return GetVisualChild(0) as UIElement; }
        }

        /// <summary>
        /// Set by the owning list view when the container is created.
        /// </summary>
        public int Depth { get; set; }

        private static bool CtrlPressed
        {
            get { return Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl); }
        }

        /// <summary>
        /// Header text box from the template; "textBoxHeader" is used when present, otherwise
        /// "textBoxBigTileHeader".
        /// </summary>
        private SelsatiaTextBox TileNameTextBox { get; set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The designer skips all wiring to the view model.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            SelsatiaListViewItemTileLoaded();

            var structureItem = DataContext as IStructureItem;
            if (structureItem != null)
            {
                // Enter and a left double-click both run the item's open command, but only if it
                // is a RelayCommand; its execution also starts the zoom-in animation.
                zoomInCommand = structureItem.OpenCommand as RelayCommand;
                if (zoomInCommand != null)
                {
                    InputBindings.Add(new KeyBinding(zoomInCommand, Key.Return, ModifierKeys.None));
                    InputBindings.Add(new MouseBinding(zoomInCommand, new MouseGesture(MouseAction.LeftDoubleClick)));
                    zoomInCommand.Dispose();
                    zoomInCommand.CommandWasExecuted += ZoomInCommandOnCommandWasExecuted;
                    zoomInStoryBoard = TryFindResource("ZoomInStoryboard") as Storyboard;
                }
            }

            var supportsChangeIcon = DataContext as ISupportsChangeIcon;
            if (supportsChangeIcon != null)
            {
                changeIconCommand = supportsChangeIcon.ChangeIconCommand as RelayCommand;
                if (changeIconCommand != null)
                {
                    InputBindings.Add(new KeyBinding(changeIconCommand, Key.I, ModifierKeys.Control));
                    changeIconCommand.Dispose();
                }
            }

            var headerTextBox = Template.FindName("textBoxHeader", this) as SelsatiaTextBox;
            var bigTileHeaderTextBox = Template.FindName("textBoxBigTileHeader", this) as SelsatiaTextBox;
            TileNameTextBox = headerTextBox ?? bigTileHeaderTextBox;
            // Editing the name ends when the text box loses focus or Enter is pressed; both
            // handlers disable the text box.
            if (TileNameTextBox != null)
            {
                TileNameTextBox.LostKeyboardFocus += TileNameTextBoxLostFocus;
                TileNameTextBox.PreviewKeyDown += TileNameTextBoxPreviewKeyDown;
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Ctrl+A is marked handled at tile level, so it does not reach the ordinary key
            // handling of the tile or the list.
            if (e.Key == Key.A && CtrlPressed)
            {
                e.Handled = true;
                return;
            }

            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Empty override: ListViewItem's own click selection does not run, so selection changes
        /// only through the list view's preview handlers.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Empty override, so a right click does not select the tile; the list view informs the
        /// controller instead.
        /// </summary>
        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
        }

        protected override void OnSelected(RoutedEventArgs e)
        {
            base.OnSelected(e);
            if (Focusable)
            {
                Focus();
            }
        }

        private void ZoomInCommandOnCommandWasExecuted(object sender, EventArgs args)
        {
            if (zoomInStoryBoard == null)
            {
                return;
            }

            // Each run works on a fresh clone that replaces the field, and the Completed handler
            // is attached to that clone before it starts on this tile.
            zoomInStoryBoard = zoomInStoryBoard.Clone();
            zoomInStoryBoard.Completed += ZoomInStoryBoardCompleted;
            zoomInStoryBoard.Begin(this);
        }

        /// <summary>
        /// When the animation ends the open command runs through ExecuteExternal, with the
        /// DataContext of the first enclosing tile as argument when there is one, and without an
        /// argument otherwise.
        /// </summary>
        private void ZoomInStoryBoardCompleted(object sender, EventArgs e)
        {
            var parentTile = UiHelper.GetVisualParents<SelsatiaListViewItemTile>(this, null).FirstOrDefault();
            if (parentTile == null)
            {
                zoomInCommand.ExecuteExternal();
            }
            else
            {
                zoomInCommand.ExecuteExternal(parentTile.DataContext);
            }

            // Unsubscribing and resetting the content alignment to top-left leaves the tile ready
            // for the next zoom.
            zoomInStoryBoard.Completed -= ZoomInStoryBoardCompleted;
            VerticalContentAlignment = VerticalAlignment.Top;
            HorizontalContentAlignment = HorizontalAlignment.Left;
        }

        private void SelsatiaListViewItemTileLoaded()
        {
            var listView = UiHelper.GetVisualParent<SelsatiaListViewTile>(this, null);
            if (listView != null)
            {
                // The name is copied once, when the template is applied; later changes on the list
                // view do not reach this tile.
                ContainerControlName = listView.ContainerControlName;
            }
        }

        private void TileNameTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            // Disabling the text box ends editing of the tile name.
            TileNameTextBox.IsEnabled = false;
        }

        private void TileNameTextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!(e.OriginalSource is SelsatiaTextBox))
            {
                return;
            }

            // Enter and Return are the same key value; marking it handled keeps the key from
            // reaching the tile's Return binding, which would otherwise run the open command.
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                TileNameTextBox.IsEnabled = false;
                e.Handled = true;
            }
        }
    }
}
