/*
 * Dialog that disables the application's main window once its own content is rendered and enables
 * it again while closing. Its new-start button launches another process from the entry assembly's
 * module file and then closes the dialog.
 */
namespace Selsatia.Sollemex.View
{
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Reflection;
    using System.Windows;

    /// <summary>
    /// Interaction logic for UnhandledExceptionDialog.xaml
    /// </summary>
    public partial class UnhandledExceptionDialog
    {
        public UnhandledExceptionDialog()
        {
            this.InitializeComponent();
            // Reads Application.Current.MainWindow, so a main window must already exist when the
            // dialog is constructed.
            this.Icon = Application.Current.MainWindow.Icon;
        }
        
        public void UnhandledExceptionDialogOnContentRendered(object sender, System.EventArgs e)
        {
            Application.Current.MainWindow.IsEnabled = false;
        }
        
        private void WindowUnhandledExceptionClosing(object sender, CancelEventArgs cancelEventArgs)
        {
            Application.Current.MainWindow.IsEnabled = true;
        }

        private void NewStartOnClick(object sender, RoutedEventArgs e)
        {
            this.StartNewSollemex();
            // Close raises the Closing event, which enables the main window again after the new
            // process has been started.
            this.Close();
        }

        private void StartNewSollemex()
        {
            Process newProcess = new Process();

            // directory of the dll or exe file
            ProcessStartInfo startInfo = new ProcessStartInfo(Assembly.GetEntryAssembly().ManifestModule.FullyQualifiedName)
            {
                WindowStyle = ProcessWindowStyle.Normal,
            };

            newProcess.StartInfo = startInfo;
            newProcess.Start();
        }
    }
}
