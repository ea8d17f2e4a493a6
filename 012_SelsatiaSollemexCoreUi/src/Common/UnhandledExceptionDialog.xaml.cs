using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using Selsatia.Sollemex.CustomControls;

namespace Selsatia.Sollemex.Core.Ui.Common
{
    /// <summary>
    /// The window is shown when an unhandled exception occured and inacceptable
    /// for restart ("Neu-Start") the sollemex.exe.
    /// </summary>
    public partial class UnhandledExceptionDialog
    {
        public UnhandledExceptionDialog()
        {
            InitializeComponent();
            // Requires an existing main window; shown before it exists, this throws.
            this.Icon = Application.Current.MainWindow.Icon;
        }

        /// <summary>
        /// Disable main window interaction when dialog window shows.
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">EventArgs not used</param>
        public void UnhandledExceptionDialogOnContentRendered(
            object sender,
            EventArgs e)
        {
            // Disabled on ContentRendered rather than in the constructor so the main window stays
            // usable until the dialog is actually visible.
            Application.Current.MainWindow.IsEnabled = false;
        }

        /// <summary>
        /// Enable main window interaction again.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowUnhandledExceptionClosing(object sender,
            CancelEventArgs e)
        {
            // Runs on every close path, including the Close button and the restart button, so the
            // main window is always re-enabled.
            Application.Current.MainWindow.IsEnabled = true;
        }

        /// <summary>
        /// Restart the sollemex and close the dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NewStartOnClick(object sender,
            RoutedEventArgs e)
        {
            // The new process is started before this dialog closes; this instance keeps running,
            // so the old and new application briefly exist side by side.
            this.StartNewSollemex();
            this.Close();
        }

        /// <summary>
        /// Creates a new process of the sollemex.
        /// </summary>
        private void StartNewSollemex()
        {
            var process = new Process();
            // Starts the entry executable's own file path, so the restart uses the same binary
            // that is currently running.
            var info = new ProcessStartInfo(Assembly.GetEntryAssembly().
                ManifestModule.FullyQualifiedName);
            info.WindowStyle = ProcessWindowStyle.Normal;
            process.StartInfo = info;

            process.Start();
        }
    }
}
