/*
 * Implements multi-selection for a WPF TreeView by attaching to item controls and keeping a bound
 * IList of selected data objects in step with the containers' IsSelected flags. Mouse handlers on
 * each attached item turn plain, Ctrl and Shift clicks into single, toggle and range selections.
 * Each handler writes data contexts into the list held by the SelectedItems attached property on
 * the ancestor TreeView. The reverse path runs through static state: the property-changed callback
 * records the TreeView and subscribes a shared weak listener to the list, so items added elsewhere
 * are selected in the tree and a Reset unselects every container. A second behavior hands a grid's
 * SelectedItems collection to its data context.
 */
namespace Selsatia.Sollemex.Interactivity
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Interactivity;
    using System.Windows.Media;

    using Sollemex.Universal.Extensions;

    public class MultiSelectBehavior : Behavior<ItemsControl>, IWeakEventListener
    {
        /// <summary>
        /// Attached list of selected data objects, read from the TreeView ancestor; its change
        /// callback drives the static listener wiring.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.RegisterAttached(
                "SelectedItems",
                typeof(IList),
                typeof(MultiSelectBehavior),
                new UIPropertyMetadata(
                    null,
                    SelectedItemsPropertyChanged));

        /// <summary>
        /// Non-public TreeView property found by reflection; when it is missing, OnAttached returns
        /// before wiring any handler, so the behavior does nothing.
        /// </summary>
        private static readonly PropertyInfo IsSelectionChangeActiveProperty =
            typeof(TreeView).GetProperty(
                "IsSelectionChangeActive",
                BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// Anchor for Shift ranges, shared by every instance across all trees; plain, Ctrl and
        /// right clicks move it.
        /// </summary>
        private static TreeViewItem lastSelectedItem;
        /// <summary>
        /// Backing field for SingletonWeakEventListener; it is set to null when the list is swapped
        /// so that a fresh listener gets created.
        /// </summary>
        private static IWeakEventListener singeltonWeakEventListener;

        /// <summary>
        /// Factory yielding a new behavior with DisableAttachedPropertyNotification set; its
        /// argument is ignored.
        /// </summary>
        public Func<object, Behavior> Creator
        {
            get
            {
                return ignored => new MultiSelectBehavior { DisableAttachedPropertyNotification = true };
            }
        }

        private static IWeakEventListener SingletonWeakEventListener
        {
            get
            {
                return singeltonWeakEventListener
                       ?? (singeltonWeakEventListener = new SelectedItemsChangeListener());
            }
        }

        /// <summary>
        /// Last element on which SelectedItems was set if that element was a TreeView, otherwise
        /// null; the static handlers select through it.
        /// </summary>
        private static TreeView TreeView { get; set; }

        private static bool ShiftPressed
        {
            get
            {
                return Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            }
        }

        private static bool CtrlPressed
        {
            get
            {
                return Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            }
        }

        private bool DisableAttachedPropertyNotification { get; set; }

        /// <summary>
        /// Resolved on every read by walking up to the nearest TreeView, so all items in one tree
        /// share that tree's list.
        /// </summary>
        private IList SelectedItems
        {
            get
            {
                TreeView treeView = UiHelper.GetVisualParent<TreeView>(AssociatedObject);
                return GetSelectedItems(treeView);
            }
        }

        public static IList GetSelectedItems(UIElement element)
        {
            return (IList)element.GetValue(SelectedItemsProperty);
        }

        public static void SetSelectedItems(UIElement element, IList inputBindings)
        {
            element.SetValue(SelectedItemsProperty, inputBindings);
        }

        /// <summary>
        /// Only changes to this control's own Items collection are handled; other senders are
        /// acknowledged and ignored.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (sender == AssociatedObject.Items)
            {
                HandleItemsSourceCollectionChanged(
                    sender,
                    e as NotifyCollectionChangedEventArgs);
            }

            return true;
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            if (IsSelectionChangeActiveProperty == null)
            {
                return;
            }

            AssociatedObject.MouseRightButtonDown += MouseRightButtonDownEventHandler;
            AssociatedObject.MouseLeftButtonDown += DeselectAll;
            AssociatedObject.PreviewMouseLeftButtonDown += MouseEventHandler;

            // Weak subscription, so the Items collection does not keep this behavior alive.
            CollectionChangedEventManager.AddListener(AssociatedObject.Items, this);

            // Only when the control itself is a TreeView is the reflected flag set to true.
            if (AssociatedObject is TreeView)
            {
                IsSelectionChangeActiveProperty.SetValue(AssociatedObject, true, null);
            }
        }

        protected override void OnDetaching()
        {
            AssociatedObject.MouseRightButtonDown -= MouseRightButtonDownEventHandler;
            AssociatedObject.MouseLeftButtonDown -= DeselectAll;
            AssociatedObject.PreviewMouseLeftButtonDown -= MouseEventHandler;

            CollectionChangedEventManager.RemoveListener(AssociatedObject.Items, this);

            base.OnDetaching();
        }

        /// <summary>
        /// Static counterpart of Select that adds to the list of the recorded TreeView; the
        /// Contains check keeps each data object in the list once.
        /// </summary>
        private static void StaticSelect(TreeViewItem currentItem)
        {
            currentItem.IsSelected = true;
            var selectedItems = GetSelectedItems(TreeView);
            if (!selectedItems.Contains(currentItem.DataContext))
            {
                selectedItems.Add(currentItem.DataContext);
            }
        }

        /// <summary>
        /// Runs whenever SelectedItems is set on any element. While no TreeView is recorded, the
        /// shared listener is subscribed to the new list. Later, when both the previous and the new
        /// element are TreeViews, the listener is removed from the old list, discarded, recreated
        /// and added to the new list. The old list is the change's old value for the same tree,
        /// otherwise the previous tree's current value.
        /// </summary>
        private static void SelectedItemsPropertyChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (TreeView == null)
            {
                var oldEventGenerator = e.NewValue as INotifyCollectionChanged;
                if (oldEventGenerator != null)
                {
                    CollectionChangedEventManager.AddListener(
                        oldEventGenerator,
                        SingletonWeakEventListener);
                }
            }

            TreeView previousTreeView = TreeView;
            // Setting the property on an element that is not a TreeView resets the recorded tree
            // to null.
            TreeView = d as TreeView;
            if (TreeView != null
                && previousTreeView != null)
            {
                var previousEventGenerator =
                    (previousTreeView == TreeView ? e.OldValue : GetSelectedItems(previousTreeView))
                    as INotifyCollectionChanged;
                if (previousEventGenerator != null)
                {
                    CollectionChangedEventManager.RemoveListener(
                        previousEventGenerator,
                        SingletonWeakEventListener);
                }

                // Clearing the field makes the next SingletonWeakEventListener read create a new
                // listener instance.
                singeltonWeakEventListener = null;
                var newEventGenerator = e.NewValue as INotifyCollectionChanged;
                if (newEventGenerator != null)
                {
                    CollectionChangedEventManager.AddListener(
                        newEventGenerator,
                        SingletonWeakEventListener);
                }
            }
        }

        /// <summary>
        /// Mirrors list changes back into the tree: Add selects the matching containers, Reset
        /// unselects every TreeViewItem, and Remove, Replace and Move change nothing.
        /// </summary>
        private static void HandleStaticSelectedItemsCollectionChanged(
            object sender,
            NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                {
                    if (TreeView == null)
                    {
                        return;
                    }

                    foreach (var item in e.NewItems)
                    {
                        // ContainerFromItem on the TreeView's generator finds only top-level
                        // containers; nested data objects fall through to the search below.
                        var tvItem = TreeView.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                        if (tvItem != null && tvItem.IsSelected != true)
                        {
                            StaticSelect(tvItem);
                        }

                        if (tvItem == null)
                        {
                            // Searches each generated TreeViewItem's own generator for the data
                            // object; the return after the first nested match ends the whole
                            // handler, so later items in the same Add are not visited.
                            var headeredItemsControls = UiHelper.GetVisualChildren<TreeViewItem>(TreeView);
                            foreach (var t in headeredItemsControls)
                            {
                                var subItem = t.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                                if (subItem != null && subItem.IsSelected != true)
                                {
                                    StaticSelect(subItem);
                                    return;
                                }
                            }
                        }
                    }

                    break;
                }

                case NotifyCollectionChangedAction.Reset:
                {
                    if (TreeView != null)
                    {
                        // Reached when the list raises Reset, as ObservableCollection does on
                        // Clear, so emptying the data also clears the visual selection.
                        UiHelper.GetVisualChildren<TreeViewItem>(TreeView).ForEach(i => i.IsSelected = false);
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// An item counts as a leaf when no HeaderedItemsControl lies below it in the visual tree;
        /// Ctrl clicks on leaves are marked handled.
        /// </summary>
        private static bool IsChildItem(HeaderedItemsControl item)
        {
            return !UiHelper.GetVisualChildren<HeaderedItemsControl>(item).Any();
        }

        /// <summary>
        /// Clears the data list only; containers are unselected through the Reset path when the
        /// list reports one. It is also wired to MouseLeftButtonDown, so a left click that bubbles
        /// up unhandled empties the selection.
        /// </summary>
        private void DeselectAll(object sender, MouseButtonEventArgs e)
        {
            SelectedItems.Clear();
        }

        private void HandleItemsSourceCollectionChanged(
            object sender,
            NotifyCollectionChangedEventArgs eventArgs)
        {
            // Keeps the selection from holding data objects removed from this control's items;
            // other actions are ignored.
            if (eventArgs.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in eventArgs.OldItems)
                {
                    if (SelectedItems.Contains(item))
                    {
                        SelectedItems.Remove(item);
                    }
                }
            }
        }

        /// <summary>
        /// A right click on an item that is already selected keeps the multi-selection, otherwise
        /// it replaces the selection with the clicked item. Clicks on text runs, on scroll bars or
        /// outside any TreeViewItem do nothing.
        /// </summary>
        private void MouseRightButtonDownEventHandler(object sender, MouseButtonEventArgs eventArgs)
        {
            TreeViewItem element = FindVisualParent<TreeViewItem>(eventArgs.OriginalSource as DependencyObject);

            if (element == null || eventArgs.OriginalSource is Run
                || FindVisualParent<System.Windows.Controls.Primitives.ScrollBar>(eventArgs.OriginalSource as DependencyObject) != null)
            {
                return;
            }

            if (!SelectedItems.Contains(element.DataContext))
            {
                DeselectAll(sender, eventArgs);
            }

            Select(element);
            lastSelectedItem = element;
        }

        /// <summary>
        /// Preview handler for left clicks on the attached TreeViewItem. The preview event tunnels
        /// through every enclosing item, so IsSenderMe lets only the innermost item under the
        /// pointer act.
        /// </summary>
        private void MouseEventHandler(object sender, MouseButtonEventArgs eventArgs)
        {
            var currentItem = sender as TreeViewItem;

            if (currentItem == null || eventArgs.OriginalSource is Run
                || FindVisualParent<System.Windows.Controls.Primitives.ScrollBar>(eventArgs.OriginalSource as DependencyObject) != null
                || !IsSenderMe(eventArgs.OriginalSource as DependencyObject))
            {
                return;
            }

            if (ShiftPressed)
            {
                // A range needs a different anchor; with no anchor, or the anchor clicked again,
                // the click falls through without changes.
                if (lastSelectedItem != null
                    && currentItem != lastSelectedItem)
                {
                    TreeView selectedTreeView = UiHelper.GetVisualParent<TreeView>(currentItem);
                    // Generator indices are non-negative only for top-level items; nested
                    // containers yield -1.
                    List<int> indices = new List<int>
                                           {
                                               selectedTreeView.ItemContainerGenerator.IndexFromContainer(
                                                   currentItem),
                                               selectedTreeView.ItemContainerGenerator.IndexFromContainer(
                                                   lastSelectedItem)
                                           };
                    // Both items nested: they are ranged by position in the flattened list of all
                    // TreeViewItems under the tree. With the anchor at 2 and the click at 5, the
                    // selection is cleared and entries 2, 3, 4 and 5 are selected.
                    if (indices.All(i => i < 0))
                    {
                        List<TreeViewItem> siblings = FindAllSiblings(
                            new List<TreeViewItem> { currentItem, lastSelectedItem });
                        if (siblings != null)
                        {
                            indices.Clear();
                            indices.Add(siblings.FindIndex(item => item == currentItem));
                            indices.Add(siblings.FindIndex(item => item == lastSelectedItem));

                            DeselectAll(sender, eventArgs);
                            for (int i = indices.Min(); i <= indices.Max(); i++)
                            {
                                Select(siblings[i]);
                            }

                            return;
                        }
                    }
                    else if (indices.All(i => i >= 0))
                    {
                        // Both top-level: every top-level container between the two indices is
                        // selected. One nested and one top-level item match neither branch and
                        // leave the selection as it is.
                        DeselectAll(sender, eventArgs);
                        for (int i = indices.Min(); i <= indices.Max(); i++)
                        {
                            Select(selectedTreeView.ItemContainerGenerator.ContainerFromIndex(i) as TreeViewItem);
                        }

                        return;
                    }
                }
            }
            else if (CtrlPressed)
            {
                // Ctrl toggles the item, and the anchor moves to it either way.
                if (currentItem.IsSelected)
                {
                    currentItem.IsSelected = false;
                    SelectedItems.Remove(currentItem.DataContext);

                    lastSelectedItem = currentItem;

                    if (IsChildItem(currentItem))
                    {
                        // Marking the preview event handled on a leaf stops the click from
                        // reaching the item's own mouse-down handling.
                        eventArgs.Handled = true;
                    }
                }
                else if (!IsParentOrChildSelectedOf(currentItem))
                {
                    // Selection is refused when a selected item is an ancestor or descendant of
                    // this one, so Ctrl does not add a parent and its child together.
                    Select(currentItem);

                    lastSelectedItem = currentItem;

                    if (IsChildItem(currentItem))
                    {
                        eventArgs.Handled = true;
                    }
                }
            }
            else
            {
                // Plain click: the selection is replaced by this item, which becomes the anchor.
                DeselectAll(sender, eventArgs);
                Select(currentItem);

                lastSelectedItem = currentItem;
            }
        }

        private bool IsSenderMe(DependencyObject originalSource)
        {
            return UiHelper.GetVisualParent<TreeViewItem>(originalSource) == AssociatedObject;
        }

        /// <summary>
        /// Walks VisualTreeHelper parents upward, starting at the parent of obj, and returns the
        /// first whose runtime type equals TParentItem exactly, so subclasses do not match; null at
        /// the root.
        /// </summary>
        private TParentItem FindVisualParent<TParentItem>(DependencyObject obj)
            where TParentItem : DependencyObject
        {
            DependencyObject parent = VisualTreeHelper.GetParent(obj);
            while (parent != null && !(parent.GetType() == typeof(TParentItem)))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as TParentItem;
        }

        /// <summary>
        /// Marks the container selected and records its data context, at most once, in the tree's
        /// list.
        /// </summary>
        private void Select(TreeViewItem currentItem)
        {
            currentItem.IsSelected = true;
            if (!SelectedItems.Contains(currentItem.DataContext))
            {
                SelectedItems.Add(currentItem.DataContext);
            }
        }

        /// <summary>
        /// True when this item's header appears among the descendants of a selected top-level
        /// container, or when a descendant of this item has a selected data object as its header.
        /// Header comparisons use object reference equality.
        /// </summary>
        private bool IsParentOrChildSelectedOf(HeaderedItemsControl item)
        {
            if (item == null)
            {
                return false;
            }

            TreeView selectedTreeView = UiHelper.GetVisualParent<TreeView>(item);

            foreach (var selectedItem in SelectedItems)
            {
                var currentItem = selectedTreeView.ItemContainerGenerator.ContainerFromItem(selectedItem);

                if (currentItem != null)
                {
                    if (UiHelper.GetVisualChildren<HeaderedItemsControl>(currentItem)
                        .Any(y => y.Header == item.Header))
                    {
                        return true;
                    }
                }

                if (UiHelper.GetVisualChildren<HeaderedItemsControl>(item)
                    .Any(y => y.Header == selectedItem))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns every TreeViewItem below the tree, in visual order, when all given items are
        /// among them, otherwise null.
        /// </summary>
        private List<TreeViewItem> FindAllSiblings(IEnumerable<TreeViewItem> items)
        {
            List<TreeViewItem> parents = UiHelper.GetVisualChildren<TreeViewItem>(
                UiHelper.GetVisualParent<TreeView>(AssociatedObject)).ToList();

            if (items.All(parents.Contains))
            {
                return parents;
            }

            return null;
        }

        /// <summary>
        /// Shared listener that forwards selection-list changes to the static handler; it holds no
        /// reference to any behavior instance.
        /// </summary>
        private class SelectedItemsChangeListener : IWeakEventListener
        {
            public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
            {
                HandleStaticSelectedItemsCollectionChanged(sender, e as NotifyCollectionChangedEventArgs);
                return true;
            }
        }
    }

    /// <summary>
    /// Requires the grid's DataContext to implement Behaviors.IMultiSelect at attach time: the
    /// context is cast to it and given the grid's own SelectedItems collection.
    /// </summary>
    public class BigSizeTelerikMultiselectBehavior : Behavior<Telerik.Windows.Controls.RadGridView>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            ((Behaviors.IMultiSelect)AssociatedObject.DataContext)
                .SetSelectedItems(AssociatedObject.SelectedItems);
        }
    }
}
