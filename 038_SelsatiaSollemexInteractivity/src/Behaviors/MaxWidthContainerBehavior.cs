/*
 * Caps a library column's MaxWidth so it leaves room for a sidebar column within the user
 * control's width. The limit is computed once on attach and then on every LayoutUpdated while the
 * control is loaded. Unloaded removes the layout hooks and Loaded adds them again, and
 * HandleLayoutUpdateEvents keeps the subscription single.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Selsatia.Sollemex.Interactivity.Behaviors
{
    public class MaxWidthContainerBehavior : Behavior<UserControl>
    {
        /// <summary>
        /// Declared as DependencyObject but used only when it is a ColumnDefinition; any other
        /// value leaves the width untouched.
        /// </summary>
        public static readonly DependencyProperty LibraryColumnProperty =
          DependencyProperty.Register(
            "LibraryColumn",
            typeof(DependencyObject),
            typeof(MaxWidthContainerBehavior));

        public static readonly DependencyProperty SidebarColumnProperty =
          DependencyProperty.Register(
            "SidebarColumn",
            typeof(DependencyObject),
            typeof(MaxWidthContainerBehavior));

        public DependencyObject LibraryColumn
        {
            get { return (DependencyObject)GetValue(LibraryColumnProperty); }
            set { SetValue(LibraryColumnProperty, value); }
        }

        public DependencyObject SidebarColumn
        {
            get { return (DependencyObject)GetValue(SidebarColumnProperty); }
            set { SetValue(SidebarColumnProperty, value); }
        }

        private bool HandleLayoutUpdateEvents { get; set; }

        protected override void OnAttached()
        {
            // Runs before the layout hook exists, so a limit is applied at once if the sizes are
            // already known.
            MainWindowLayoutUpdated(null, null);
            base.OnAttached();
            RegisterForLayoutUpdateEvents(null, null);
            CheckIfThisViewIsLoadedAgain();
        }

        private void CheckIfThisViewIsLoadedAgain()
        {
            AssociatedObject.Loaded += RegisterForLayoutUpdateEvents;
        }

        private void RegisterForLayoutUpdateEvents(object sender, RoutedEventArgs routedEventArgs)
        {
            if (HandleLayoutUpdateEvents == false)
            {
                AssociatedObject.Unloaded += RemoveLayoutUpdatedRegistration;
                AssociatedObject.LayoutUpdated += MainWindowLayoutUpdated;
                HandleLayoutUpdateEvents = true;
            }
        }

        private void RemoveLayoutUpdatedRegistration(object sender, RoutedEventArgs e)
        {
            AssociatedObject.Unloaded -= RemoveLayoutUpdatedRegistration;
            AssociatedObject.LayoutUpdated -= MainWindowLayoutUpdated;
            HandleLayoutUpdateEvents = false;
        }

        private void MainWindowLayoutUpdated(object sender, EventArgs e)
        {
            if (Application.Current.MainWindow != null)
            {
                var sidebarColumn = SidebarColumn as ColumnDefinition;
                var libraryColumn = LibraryColumn as ColumnDefinition;

                // Nothing changes until both columns are bound and both the sidebar and the
                // control have a measured width.
                if (sidebarColumn != null && sidebarColumn.ActualWidth > 0 && libraryColumn != null && AssociatedObject.ActualWidth > 0)
                {
                    // For a control 1200 wide and a sidebar 300 wide, max is 830. A negative
                    // result, such as 300 - 280 - 70 = -50, is clamped to 0.
                    var max = AssociatedObject.ActualWidth - sidebarColumn.ActualWidth - 70;
                    libraryColumn.MaxWidth = max > 0 ? max : 0;
                }
            }
        }
    }
}
