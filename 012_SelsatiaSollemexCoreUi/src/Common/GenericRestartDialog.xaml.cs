/*
 * Code-behind for a restart dialog: it binds the supplied view model, borrows the main window's
 * icon, and on the restart click launches a new instance of the entry executable before shutting
 * the current application down.
 */
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
using System.Diagnostics;
using System.Reflection;
using System.Windows;

namespace Selsatia.Sollemex.Core.Ui.Common
{
    /// <summary>
    /// Interaction logic for GenericRestartDialog.xaml
    /// </summary>
    public partial class GenericRestartDialog
    {
        public GenericRestartDialog(IGenericRestartDialogViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
            Icon = Application.Current.MainWindow.Icon;
        }

        private void RestartObvobexClick(object sender, RoutedEventArgs e)
        {
            var exe = new Process
            {
                StartInfo = new ProcessStartInfo(Assembly.GetEntryAssembly().ManifestModule.FullyQualifiedName)
                {
                    WindowStyle = ProcessWindowStyle.Normal,

                }
            };
            exe.Start();
            // Shutdown comes after Start so the new instance is already launched when this one
            // begins to exit.
            Application.Current.Shutdown();
        }
    }
}
