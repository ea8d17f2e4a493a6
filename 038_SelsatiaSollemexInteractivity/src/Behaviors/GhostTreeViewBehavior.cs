/*
 * Watches the TreeViewItem that GetVisualParent returns for the attached element, and calls a
 * command on the element's Tag by reflection. Mouse entry or movement onto that item, or keyboard
 * focus reaching the TreeViewItem above it, runs "AddGhostCommand" with the item's DataContext.
 * Mouse leave or focus loss runs "RemoveGhostCommand". The static LastEnteredTreeViewItem is
 * shared by every instance, so a move only adds when the pointer has come from a different item.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Interactivity.Behaviors
{
    public class GhostTreeViewBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// The item whose mouse events drive this behavior, resolved once in OnAttached.
        /// </summary>
        private TreeViewItem associatedTreeViewItem;

        /// <summary>
        /// Static, so one value is shared across all trees and instances; it records the item most
        /// recently entered by mouse move or by a successful add.
        /// </summary>
        public static TreeViewItem LastEnteredTreeViewItem
        {
            get; set;
        }

        protected override void OnAttached()
        {
            associatedTreeViewItem = AssociatedObject.GetVisualParent<TreeViewItem>();
            associatedTreeViewItem.MouseEnter += TreeViewItemOnMouseEnter;
            associatedTreeViewItem.MouseLeave += TreeViewItemOnMouseLeave;
            associatedTreeViewItem.MouseMove += AssociatedTreeViewItemMouseMove;

            // Focus handlers go on the TreeViewItem above the associated item, not on the
            // associated item itself.
            TreeViewItem treeViewItem = associatedTreeViewItem.GetVisualParent<TreeViewItem>();
            treeViewItem.GotKeyboardFocus += AssociatedTreeViewItemOnGotKeyboardFocus;
            treeViewItem.LostKeyboardFocus += AssociatedTreeViewItemOnLostKeyboardFocus;
        }

        private void AssociatedTreeViewItemMouseMove(object sender, MouseEventArgs e)
        {
            TreeViewItem treeViewItem = e.OriginalSource.GetVisualParent<TreeViewItem>();

            // Adds only on the first move after the pointer comes from another item, so repeated
            // moves inside the same item do not call the command again. Passing true skips the
            // directly-over check in AddGhost.
            if (!associatedTreeViewItem.Equals(LastEnteredTreeViewItem) && treeViewItem != null && treeViewItem.Equals(associatedTreeViewItem))
            {
                this.AddGhost(e, true);
            }

            if (treeViewItem != null && treeViewItem.Equals(associatedTreeViewItem))
            {
                LastEnteredTreeViewItem = treeViewItem;
            }
        }

        private void AssociatedTreeViewItemOnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            this.AddGhost(e, true);
        }

        private void AssociatedTreeViewItemOnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            this.RemoveGhost(e);
        }

        private void TreeViewItemOnMouseLeave(object sender, MouseEventArgs e)
        {
            this.RemoveGhost(e);
        }

        private void TreeViewItemOnMouseEnter(object sender, MouseEventArgs e)
        {
            this.AddGhost(e, false);
        }

        private void AddGhost(RoutedEventArgs e, bool ignoreMouse)
        {
            // The ghost applies only when the event source belongs to this behavior's own item. An
            // event routed from a nested item is ignored here.
            var isOver = e.OriginalSource.GetVisualParent<TreeViewItem>();


            // On mouse enter (ignoreMouse false), the add needs one of these child elements to
            // report IsMouseDirectlyOver.
            var visualChildrenUntilTypeMatch = (e.OriginalSource as DependencyObject).GetVisualChildrenUntilTypeMatch<FrameworkElement>(typeof(TreeViewItem), 1);
            var calcResult = visualChildrenUntilTypeMatch.Any(child => child.IsMouseDirectlyOver);

            if (associatedTreeViewItem.Equals(isOver) && (calcResult || ignoreMouse))
            {
                this.ExecuteCommandByReflection("AddGhostCommand", isOver.DataContext);
                LastEnteredTreeViewItem = isOver;
            }

            // The event is marked handled whether or not a command ran.
            e.Handled = true;
        }

        private void RemoveGhost(RoutedEventArgs e)
        {
            var isOver = e.OriginalSource.GetVisualParent<TreeViewItem>();

            if (associatedTreeViewItem.Equals(isOver))
            {
                this.ExecuteCommandByReflection("RemoveGhostCommand", isOver.DataContext);
            }

            e.Handled = true;
        }

        private void ExecuteCommandByReflection(string commandName, object commandParamter = null)
        {
            (AssociatedObject.Tag?.GetType().GetProperty(commandName)?.GetValue(AssociatedObject.Tag, null) as ICommand)?.Execute(commandParamter);
        }
    }

}
