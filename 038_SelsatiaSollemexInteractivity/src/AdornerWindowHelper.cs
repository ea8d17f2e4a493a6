namespace Selsatia.Sollemex.Interactivity
{
    using System;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media;
    using Selsatia.Sollemex.Universal.Interfaces.DragDrop;

    /// <summary>
    /// The one drag preview window of the program: a topmost, transparent window that shows a
    /// DragWindow for the dragged item beside the mouse pointer while DragDropBehavior drags. The
    /// shell creates it once (Initialize) and collapses it when the mouse button is released.
    /// </summary>
    public static class AdornerWindowHelper
    {
        private const int GwlExStyle = -20;
        private const int WsExLayered = 0x80000;
        private const int WsExTransparent = 0x20;

        private static Window dragWindow;

        public static void Initialize()
        {
            dragWindow = new Window
            {
                WindowStyle = WindowStyle.None,
                AllowsTransparency = true,
                Background = Brushes.Transparent,
                ShowInTaskbar = false,
                ShowActivated = false,
                Topmost = true,
                Focusable = false,
                IsHitTestVisible = false,
                SizeToContent = SizeToContent.WidthAndHeight
            };

            // Layered and transparent at the OS level, so drag events reach the window under the
            // pointer instead of the preview.
            dragWindow.SourceInitialized += (sender, e) =>
            {
                var handle = new WindowInteropHelper(dragWindow).Handle;
                Win32.SetWindowLong(handle, GwlExStyle, Win32.GetWindowLong(handle, GwlExStyle) | WsExLayered | WsExTransparent);
            };
        }

        public static void ShowDragWindow(IDragDropInfo dragDropInfo)
        {
            if (dragWindow == null)
            {
                return;
            }

            dragWindow.Content = new DragWindow(dragDropInfo);
            dragWindow.Show();
            UpdateWindowLocation();
            MouseHook.Start();
        }

        /// <summary>
        /// Moves the shown drag window to the mouse pointer, which Win32 gives in physical pixels;
        /// the window is placed in device-independent units.
        /// </summary>
        public static void UpdateWindowLocation()
        {
            if (dragWindow == null || !dragWindow.IsVisible || !Win32.GetCursorPos(out var point))
            {
                return;
            }

            var source = PresentationSource.FromVisual(dragWindow);
            var position = source?.CompositionTarget == null
                ? new Point(point.X, point.Y)
                : source.CompositionTarget.TransformFromDevice.Transform(new Point(point.X, point.Y));
            dragWindow.Left = position.X + 1;
            dragWindow.Top = position.Y + 1;
        }

        public static void CollapseDragWindow()
        {
            dragWindow?.Hide();
        }

        /// <summary>
        /// Called when the main window is activated again: a shown drag window is put back above it.
        /// </summary>
        public static void Activate()
        {
            if (dragWindow != null && dragWindow.IsVisible)
            {
                dragWindow.Topmost = false;
                dragWindow.Topmost = true;
            }
        }
    }
}
