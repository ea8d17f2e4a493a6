/*
 * Sizes and shifts a Popup from the main window's current width, once at attach time and again on
 * every main window SizeChanged. The window subscription is made on Loaded and removed on
 * Unloaded.
 */
namespace Selsatia.Sollemex.Interactivity.Behaviors
{
    using System;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Interactivity;

    /// <summary>
    /// The pop up dynamic size behavior.
    /// </summary>
    public class PopUpDynamicSizeBehavior : Behavior<FrameworkElement>
    {
        private const int ArbitraryOffset = 300;
        private const int AnotherArbitraryOffset = 80;

        private Popup popup;

        /// <summary>
        /// OnAttached eventhandler.
        /// </summary>
        protected override void OnAttached()
        {
            // The behavior is typed for FrameworkElement, but it only works on a Popup; any other
            // element is rejected at attach time.
            this.popup = this.AssociatedObject as Popup;
            if (this.popup == null)
            {
                throw new ArgumentException("Only for Popup");
            }

            this.AssociatedObject.Loaded += this.OnAssociatedObjectLoaded;
            this.AssociatedObject.Unloaded += this.OnAssociatedObjectUnloaded;
            // Runs immediately, so Application.Current.MainWindow must already exist when the
            // behavior attaches.
            this.ResizePopUp();
        }

        protected override void OnDetaching()
        {
            this.AssociatedObject.Loaded -= this.OnAssociatedObjectLoaded;
            this.AssociatedObject.Unloaded -= this.OnAssociatedObjectUnloaded;
            base.OnDetaching();
        }

        private void OnAssociatedObjectLoaded(object sender, EventArgs e)
        {
            Application.Current.MainWindow.SizeChanged += this.MainWindowOnSizeChanged;
        }

        private void OnAssociatedObjectUnloaded(object sender, EventArgs e)
        {
            // Application.Current is checked because Unloaded can arrive when no application
            // object is left.
            if (Application.Current != null)
            {
                Application.Current.MainWindow.SizeChanged -= this.MainWindowOnSizeChanged;
            }
        }

        private void MainWindowOnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            this.ResizePopUp();
        }

        private void ResizePopUp()
        {
            // Example with MinWidth 400 and MaxWidth 1600: a window 1000 wide gives 700 > 400 and
            // 1000 < 1600, so Width becomes 700 and HorizontalOffset becomes -(700 - 80) = -620.
            if ((Application.Current.MainWindow.ActualWidth - ArbitraryOffset) > this.popup.MinWidth && Application.Current.MainWindow.ActualWidth < this.popup.MaxWidth)
            {
                this.popup.Width = Application.Current.MainWindow.ActualWidth - ArbitraryOffset;
                this.popup.HorizontalOffset = (this.popup.Width - AnotherArbitraryOffset) * -1;
            }
            else if (Application.Current.MainWindow.ActualWidth > this.popup.MaxWidth)
            {
                this.popup.Width = this.popup.MaxWidth - ArbitraryOffset;
                this.popup.HorizontalOffset = (this.popup.Width - AnotherArbitraryOffset) * -1;
            }
            else
            {
                // A window 600 wide gives 300, which is not above 400, so Width stays at MinWidth
                // 400 and the offset is -320.
                this.popup.Width = this.popup.MinWidth;
                this.popup.HorizontalOffset = (this.popup.MinWidth - AnotherArbitraryOffset) * -1;
            }
        }
    }
}
