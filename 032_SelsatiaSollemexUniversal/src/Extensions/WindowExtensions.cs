using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace Selsatia.Sollemex.Universal.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="Window"/>.
    /// </summary>
    public static class WindowExtensions
    {
        /// <summary>
        /// Shows the window modal to the other open windows of the application: they are disabled while it is open
        /// and enabled again when it closes; the call returns when the window is closed.
        /// </summary>
        /// <returns>The dialog result the window was closed with.</returns>
        public static bool? ShowModal(this Window window)
        {
            var others = Application.Current?.Windows.Cast<Window>().Where(w => w != window && w.IsEnabled).ToList();
            others?.ForEach(w => w.IsEnabled = false);
            bool? result = null;
            var frame = new DispatcherFrame();
            window.Closed += (sender, args) =>
            {
                others?.ForEach(w => w.IsEnabled = true);
                frame.Continue = false;
            };
            window.Closing += (sender, args) => result = window.DialogResult;
            window.Show();
            Dispatcher.PushFrame(frame);
            return result;
        }
    }
}
