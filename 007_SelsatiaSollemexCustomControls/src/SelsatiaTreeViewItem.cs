/*
 * Container for SelsatiaTreeView rows that feeds selection state back to the owning tree and
 * tracks mouse hover. It finds the tree by walking visual parents, and finds its parent item by
 * searching the tree for an item whose Items contain its own DataContext; both lookups are cached
 * once they succeed. A mouse press toggles ItemIsSelected, whose setter adds the item to or
 * removes it from the tree's selection lists. The built-in Selected event publishes the parent
 * item and its DataContext to the tree. Mouse moves mark only the innermost hovered item with
 * IsMouseOverMe.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Selsatia.Sollemex.Interactivity;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>
    /// Tree item container that reports its own selection state to the owning SelsatiaTreeView and
    /// tracks which item is under the mouse.
    /// </summary>
    public class SelsatiaTreeViewItem : TreeViewItem
    {
        public static readonly DependencyProperty HideExpanderProperty = DependencyProperty.Register("HideExpander", typeof(bool), typeof(SelsatiaTreeViewItem));
        public static readonly DependencyProperty IsHeaderItemProperty = DependencyProperty.Register("IsHeaderItem", typeof(bool), typeof(SelsatiaTreeViewItem));
        public static readonly DependencyProperty ItemIsSelectedProperty = DependencyProperty.Register("ItemIsSelected", typeof(bool), typeof(SelsatiaTreeViewItem));
        public static readonly DependencyProperty ItemImageProperty = DependencyProperty.Register("ItemImage", typeof(ImageSource), typeof(SelsatiaTreeViewItem));
        public static readonly DependencyProperty AdditionalExpanderTextProperty = DependencyProperty.Register("AdditionalExpanderText", typeof(string), typeof(SelsatiaTreeViewItem));

        /// <summary>
        /// IsMouseOverMe is written only by the mouse handlers below; bindings to it are one-way by
        /// default, so they read it without writing back.
        /// </summary>
        public static readonly DependencyProperty IsMouseOverMeProperty = DependencyProperty.Register("IsMouseOverMe", typeof(bool), typeof(SelsatiaTreeViewItem), new FrameworkPropertyMetadata { DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged, BindsTwoWayByDefault = false });
        public static readonly DependencyProperty ParentTreeItemProperty = DependencyProperty.Register("ParentTreeItem", typeof(SelsatiaTreeViewItem), typeof(SelsatiaTreeViewItem));

        /// <summary>
        /// Filled by ParentTree after the first lookup that finds a tree.
        /// </summary>
        private SelsatiaTreeView parentTree;
        /// <summary>
        /// Cached result of GetTreeViewItemParent; while it is null, the lookup runs again on each
        /// read of ParentTreeItem.
        /// </summary>
        private SelsatiaTreeViewItem parentTreeViewItem;

        public SelsatiaTreeViewItem()
        {
            PreviewMouseDown += TreeViewItemMouseDown;
            PreviewMouseRightButtonDown += MyTreeViewItemMouseRightButtonDown;
            // Selected is a bubbling routed event, so it also reaches ancestor items when a
            // descendant is selected; the IsSelected check limits the work to the item that was
            // actually selected.
            Selected += (o, args) =>
            {
                if (IsSelected)
                {
                    BringIntoView();
                    ParentTree.ParentTreeItemOfCurrentSelectedItem = ParentTreeItem;
                    // Top-level items have no parent item, so for them both tree properties become
                    // null.
                    if (ParentTreeItem == null)
                    {
                        ParentTree.ParentTreeItemDataContextOfCurrentSelectedItem = null;
                    }
                    else
                    {
                        ParentTree.ParentTreeItemDataContextOfCurrentSelectedItem = ParentTreeItem.DataContext;
                    }
                }
            };
            PreviewMouseDoubleClick += SelsatiaTreeViewItemPreviewMouseDoubleClick;
            MouseMove += SelsatiaTreeViewItemMouseMove;
            MouseLeave += SelsatiaTreeViewItemMouseLeave;
        }

        /// <summary>
        /// On first use the getter fills the property from GetTreeViewItemParent. Once a parent is
        /// found, later reads return the stored property value, including any value set from
        /// outside.
        /// </summary>
        public SelsatiaTreeViewItem ParentTreeItem
        {
            get
            {
                if (parentTreeViewItem == null)
                {
                    parentTreeViewItem = GetTreeViewItemParent();
                    ParentTreeItem = parentTreeViewItem;
                }

                return (SelsatiaTreeViewItem)GetValue(ParentTreeItemProperty);
            }
            set { SetValue(ParentTreeItemProperty, value); }
        }

        public bool IsMouseOverMe
        {
            get { return (bool)GetValue(IsMouseOverMeProperty); }
            set { SetValue(IsMouseOverMeProperty, value); }
        }

        public string AdditionalExpanderText
        {
            get { return (string)GetValue(AdditionalExpanderTextProperty); }
            set { SetValue(AdditionalExpanderTextProperty, value); }
        }

        public ImageSource ItemImage
        {
            get { return (ImageSource)GetValue(ItemImageProperty); }
            set { SetValue(ItemImageProperty, value); }
        }

        public bool HideExpander
        {
            get { return (bool)GetValue(HideExpanderProperty); }
            set { SetValue(HideExpanderProperty, value); }
        }

        public bool IsHeaderItem
        {
            get { return (bool)GetValue(IsHeaderItemProperty); }
            set { SetValue(IsHeaderItemProperty, value); }
        }

        public bool ItemIsSelected
        {
            get { return (bool)GetValue(ItemIsSelectedProperty); }
            set
            {
                // The setter does not compare with the old value, so each true write appends to
                // the tree's lists and each false write removes one entry. The lists change only
                // while the item sits inside a SelsatiaTreeView.
                SetValue(ItemIsSelectedProperty, value);
                if (ParentTree != null)
                {
                    if (value)
                    {
                        ParentTree.AddSelectedItem(this);
                    }
                    else
                    {
                        ParentTree.RemoveSelectedItem(this);
                    }
                }
            }
        }

        private SelsatiaTreeView ParentTree
        {
            // The ?? assignment also stores null when no tree is found; because null fails the
            // test, the walk runs again on the next read.
            get { return parentTree ?? (parentTree = GetVisualParent<SelsatiaTreeView>(this)); }
        }

        /// <summary>
        /// Walks VisualTreeHelper parents starting with the object itself, so an object already of
        /// type T is returned. Null input, or reaching the root without finding a T, gives null.
        /// </summary>
        public static T GetVisualParent<T>(object childObject) where T : Visual
        {
            DependencyObject child = childObject as DependencyObject;
            while ((child != null) && !(child is T))
            {
                child = VisualTreeHelper.GetParent(child);
            }
            return child as T;
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            // When a child is removed and the tree has no selected item afterwards, this item
            // takes the selection and focus if SelectParentOnDelte is set, so the parent of the
            // removed row becomes selected.
            if ((e.Action == NotifyCollectionChangedAction.Remove) && (ParentTree != null) &&
                ParentTree.SelectParentOnDelte && (ParentTree.SelectedItem == null))
            {
                IsSelected = true;
                Focus();
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new SelsatiaTreeViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is SelsatiaTreeViewItem;
        }

        private void MyTreeViewItemMouseRightButtonDown(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            SelsatiaTreeViewItem item = sender as SelsatiaTreeViewItem;
            // Does nothing unless the tree opts in through SelectItemOnRightClick.
            if ((item == null) || (item != this) || (ParentTree == null) || (!ParentTree.SelectItemOnRightClick))
            {
                return;
            }

            // Only CurrentSelectedItem is set here. The TreeView's own SelectedItem and IsSelected
            // stay as they are, so a later OnSelectedItemChanged overwrites this value.
            ParentTree.CurrentSelectedItem = DataContext;

            Focus();
        }

        private void SelsatiaTreeViewItemMouseLeave(object sender, MouseEventArgs e)
        {
            IsMouseOverMe = false;
        }

        private SelsatiaTreeViewItem GetTreeViewItemParent()
        {
            // Example: if item A's Items contain item B's data object, the search from B returns
            // A's container. Before B has a DataContext or a tree above it, the method returns
            // null. When the same object sits under several parents, the first item found wins.
            if ((DataContext != null) && (ParentTree != null))
            {
                return UiHelper.GetVisualChildren<SelsatiaTreeViewItem>(ParentTree).FirstOrDefault((SelsatiaTreeViewItem t) => t.HasItems && t.Items.Contains(DataContext));
            }

            return null;
        }

        private void SelsatiaTreeViewItemMouseMove(object sender, MouseEventArgs e)
        {
            // Mouse moves reported from a text Run are ignored.
            if (e.OriginalSource is System.Windows.Documents.Run)
            {
                return;
            }

            // MouseMove bubbles through ancestor items too. Comparing this item with the nearest
            // TreeViewItem above the original source lets only the innermost item under the
            // pointer act.
            var parentTreeViewItem = UiHelper.GetVisualParent<TreeViewItem>(e.OriginalSource, null);
            if ((parentTreeViewItem != null) && (parentTreeViewItem.Equals(this)))
            {
                // Clears the flag on every other item returned for the tree and sets it here, so
                // at most one of those items reports the hover.
                foreach (SelsatiaTreeViewItem current in UiHelper.GetVisualChildren<SelsatiaTreeViewItem>(ParentTree))
                {
                    if (current.Equals(this))
                    {
                        IsMouseOverMe = true;
                    }
                    else
                    {
                        current.IsMouseOverMe = false;
                    }
                }
            }
        }

        private void SelsatiaTreeViewItemPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ParentTree.DisableExpandItemsWithDoubleClick)
            {
                // Marking the double click handled stops the TreeViewItem from toggling its
                // expansion on the second click.
                e.Handled = true;
            }
        }

        /// <summary>
        /// PreviewMouseDown fires for every mouse button, so left and right presses both flip
        /// ItemIsSelected: a selected item is deselected and the method returns early, while an
        /// unselected item is selected.
        /// </summary>
        private void TreeViewItemMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (ItemIsSelected)
            {
                ItemIsSelected = false;
                return;
            }

            ItemIsSelected = true;
        }
    }
}
