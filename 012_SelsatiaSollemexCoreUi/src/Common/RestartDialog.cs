/*
 * Dialog that restarts the application: its click handler launches a new process from the entry
 * assembly's module path, then shuts down the running application.
 */
namespace Selsatia.Sollemex.Core.Ui.Common
{
    using Selsatia.Sollemex.CustomControls;
    using System.Diagnostics;
    using System.Reflection;
    using System.Windows;

    /// <summary>
    /// Interaction logic for RestartDialog.xaml
    /// </summary>
    public partial class RestartDialog
    {
        public RestartDialog()
        {
            InitializeComponent();
            // Reads the main window's icon, so Application.Current and its MainWindow must both
            // exist when the dialog is constructed.
            this.Icon = Application.Current.MainWindow.Icon;
        }

        private void RestartGptClick(object sender, RoutedEventArgs e)
        {
            //Restart GPT
            var startInfo = new ProcessStartInfo(Assembly.GetEntryAssembly().ManifestModule.FullyQualifiedName) { WindowStyle = ProcessWindowStyle.Normal };

            var process = new Process
            {
                StartInfo = startInfo,
            };

            process.Start();

            // Shutdown follows Start, so the new instance is launched before the current one
            // begins closing.
            Application.Current.Shutdown();
        }
    }
}
