/*
 * Extends the WPF TreeView with two parallel selection lists, parent tracking for the selected
 * item, and a deferred scroll to a chosen data object. Its containers are SelsatiaTreeViewItem
 * instances, which call AddSelectedItem and RemoveSelectedItem to keep SelectedUiItems and
 * SelectedItems in step, and which write the parent properties when they are selected. Setting
 * ScrollIntoViewObject, or loading the control, starts a one-shot dispatcher timer at idle
 * priority. Its tick walks the realized items and brings the matching one into view. Ctrl key
 * presses inside the tree toggle IsStrg.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Key = System.Windows.Input.Key;
using System.Windows.Threading;

namespace Selsatia.Sollemex.CustomControls
{
    public class SelsatiaTreeView : TreeView
    {
        /// <summary>
        /// CurrentSelectedItem follows the built-in selection through OnSelectedItemChanged. When
        /// SelectItemOnRightClick is true, a right click on an item also writes that item's
        /// DataContext here.
        /// </summary>
        public static readonly DependencyProperty CurrentSelectedItemProperty = DependencyProperty.Register("CurrentSelectedItem", typeof(object), typeof(SelsatiaTreeView), new PropertyMetadata(null));
        public static readonly DependencyProperty SelectItemOnRightClickProperty = DependencyProperty.Register("SelectItemOnRightClick", typeof(bool), typeof(SelsatiaTreeView), new PropertyMetadata(false));
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register("SelectedItems", typeof(ObservableCollection<object>), typeof(SelsatiaTreeView));
        public static readonly DependencyProperty SelectedUiItemsProperty = DependencyProperty.Register("SelectedUiItems", typeof(ObservableCollection<SelsatiaTreeViewItem>), typeof(SelsatiaTreeView));
        public static readonly DependencyProperty DisableExpandItemsWithDoubleClickProperty = DependencyProperty.Register("DisableExpandItemsWithDoubleClick", typeof(bool), typeof(SelsatiaTreeView));
        public static readonly DependencyProperty ParentTreeItemOfCurrentSelectedItemProperty = DependencyProperty.Register("ParentTreeItemOfCurrentSelectedItem", typeof(SelsatiaTreeViewItem), typeof(SelsatiaTreeView));
        public static readonly DependencyProperty ParentTreeItemDataContextOfCurrentSelectedItemProperty = DependencyProperty.Register("ParentTreeItemDataContextOfCurrentSelectedItem", typeof(object), typeof(SelsatiaTreeView));
        /// <summary>
        /// The change callback runs on every new value, so assigning a different object schedules
        /// another idle scroll pass; assigning an equal value raises no change and no pass.
        /// </summary>
        public static readonly DependencyProperty ScrollIntoViewObjectProperty = DependencyProperty.Register("ScrollIntoViewObject", typeof(object), typeof(SelsatiaTreeView), new PropertyMetadata(null, OnScrollIntoViewObjectChanged));
        /// <summary>
        /// Items read this when their children are removed: if it is true and the tree has no
        /// selected item, the item that lost a child selects itself.
        /// </summary>
        public static readonly DependencyProperty SelectParentOnDelteProperty = DependencyProperty.Register("SelectParentOnDelte", typeof(bool), typeof(SelsatiaTreeView));

        public SelsatiaTreeView()
        {
            // Recycling virtualization creates containers only for visible rows and reuses them
            // for other data, so the scroll search can only find items that currently have
            // containers.
            SetValue(VirtualizingStackPanel.IsVirtualizingProperty, true);
            SetValue(VirtualizingStackPanel.VirtualizationModeProperty, VirtualizationMode.Recycling);
            // Both collections are created once here and their setters are private, so bindings
            // keep the same instances; items change them only through AddSelectedItem and
            // RemoveSelectedItem.
            SelectedUiItems = new ObservableCollection<SelsatiaTreeViewItem>();
            SelectedItems = new ObservableCollection<object>();
            PreviewKeyDown += MyTreeViewItemPreviewKeyDown;
            PreviewKeyUp += MyTreeViewItemPreviewKeyUp;
            Loaded += TreeViewLoaded;
        }

        public bool SelectParentOnDelte
        {
            get { return (bool)GetValue(SelectParentOnDelteProperty); }
            set { SetValue(SelectParentOnDelteProperty, value); }
        }

        public SelsatiaTreeViewItem ParentTreeItemOfCurrentSelectedItem
        {
            get { return (SelsatiaTreeViewItem)GetValue(ParentTreeItemOfCurrentSelectedItemProperty); }
            set { SetValue(ParentTreeItemOfCurrentSelectedItemProperty, value); }
        }

        public object ParentTreeItemDataContextOfCurrentSelectedItem
        {
            get { return GetValue(ParentTreeItemDataContextOfCurrentSelectedItemProperty); }
            set { SetValue(ParentTreeItemDataContextOfCurrentSelectedItemProperty, value); }
        }

        public object ScrollIntoViewObject
        {
            get { return GetValue(ScrollIntoViewObjectProperty); }
            set
            {
                SetValue(ScrollIntoViewObjectProperty, value);
            }
        }

        private static void OnScrollIntoViewObjectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SelsatiaTreeView)d).ScrollToCurrentScrollTarget();
        }

        public bool DisableExpandItemsWithDoubleClick
        {
            get { return (bool)GetValue(DisableExpandItemsWithDoubleClickProperty); }
            set { SetValue(DisableExpandItemsWithDoubleClickProperty, value); }
        }

        public object CurrentSelectedItem
        {
            get { return GetValue(CurrentSelectedItemProperty); }
            set { SetValue(CurrentSelectedItemProperty, value); }
        }

        /// <summary>
        /// True from a LeftCtrl or RightCtrl key-down until the matching key-up, as seen by the
        /// tree's preview key handlers; a key-up that happens while focus is outside the tree
        /// leaves it true.
        /// </summary>
        public bool IsStrg { get; set; }

        public bool SelectItemOnRightClick
        {
            get { return (bool)GetValue(SelectItemOnRightClickProperty); }
            set { SetValue(SelectItemOnRightClickProperty, value); }
        }
        
        public ObservableCollection<object> SelectedItems
        {
            get { return (ObservableCollection<object>)GetValue(SelectedItemsProperty); }
            private set { SetValue(SelectedItemsProperty, value); }
        }

        public ObservableCollection<SelsatiaTreeViewItem> SelectedUiItems
        {
            get { return (ObservableCollection<SelsatiaTreeViewItem>)GetValue(SelectedUiItemsProperty); }
            private set { SetValue(SelectedUiItemsProperty, value); }
        }

        /// <summary>
        /// Appends the container and its Header at the same index, so the two lists stay parallel;
        /// there is no duplicate check, so adding the same item twice lists it twice.
        /// </summary>
        public void AddSelectedItem(SelsatiaTreeViewItem item)
        {
            SelectedUiItems.Add(item);
            SelectedItems.Add(item.Header);
        }

        /// <summary>
        /// Remove takes out the first match in each list; Header is matched by Equals, so when two
        /// items have equal headers the entry removed may be the other item's.
        /// </summary>
        public void RemoveSelectedItem(SelsatiaTreeViewItem item)
        {
            SelectedUiItems.Remove(item);
            SelectedItems.Remove(item.Header);
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
        }

        /// <summary>
        /// Every generated child container is a SelsatiaTreeViewItem, which the item code relies on
        /// to find this tree and report its selection.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new SelsatiaTreeViewItem();
        }

        /// <summary>
        /// Items that are already SelsatiaTreeViewItem are used directly as their own containers
        /// instead of being wrapped.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is SelsatiaTreeViewItem;
        }

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);
            // Mirrors the built-in SelectedItem into a bindable property; e.NewValue is the data
            // item, or null once the selection is cleared.
            CurrentSelectedItem = e.NewValue;
        }

        private void TreeViewLoaded(object sender, System.EventArgs eventArgs)
        {
           // Runs the scroll once the control is loaded, which covers a ScrollIntoViewObject that
           // was set before any containers existed.
           ScrollToCurrentScrollTarget();
        }

        /// <summary>
        /// Timer tick handler. Stopping the timer first makes each scheduled pass run only once.
        /// </summary>
        private void OnLoaded(object sender, System.EventArgs e)
        {
            DispatcherTimer timer = sender as DispatcherTimer;
            if (timer != null)
            {
                timer.Stop();
                ScrollIntoView(this);
            }
        }

        private void ScrollToCurrentScrollTarget()
        {
            // This DispatcherTimer constructor starts the timer immediately. With a zero interval
            // and ApplicationIdle priority, the tick comes after pending layout and render work,
            // when item containers exist.
            new DispatcherTimer(System.TimeSpan.FromSeconds(0), DispatcherPriority.ApplicationIdle, OnLoaded, Application.Current.Dispatcher);
        }

        /// <summary>
        /// Depth-first search over the SelsatiaTreeViewItem children returned by UiHelper, matching
        /// by DataContext.Equals against ScrollIntoViewObject. Every match is brought into view,
        /// and the search descends only into non-matching items that have children. Example: for
        /// target C under B under A, A does not match and has items, so its children are searched;
        /// B is searched the same way, and C gets BringIntoView.
        /// </summary>
        private void ScrollIntoView(DependencyObject treeView)
        {
            foreach (SelsatiaTreeViewItem child in Interactivity.UiHelper.GetVisualChildren<SelsatiaTreeViewItem>(treeView))
            {
                if (child.DataContext.Equals(ScrollIntoViewObject))
                {
                    child.BringIntoView();
                }
                else if (child.HasItems)
                {
                    ScrollIntoView(child);
                }
            }
        }

        private void MyTreeViewItemPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.LeftCtrl) || (e.Key == Key.RightCtrl))
            {
                IsStrg = true;
            }
        }

        private void MyTreeViewItemPreviewKeyUp(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.LeftCtrl) || (e.Key == Key.RightCtrl))
            {
                IsStrg = false;
            }
        }
    }
}
