/*
 * Code-behind for the group address structure view: it binds to the injected view model and, when
 * the import handler runs, shows a file dialog and passes the chosen path to the view model's
 * import operation and command.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Modules.KNXDataPoint.Properties;
using Selsatia.Sollemex.Universal.FileDialog;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.View
{
    public partial class GroupAddressStructureView : UserControl, IGroupAddressStructureView
    {
        private readonly IGroupAddressStructureViewModel viewModel;
        private IOpenFileDialog openDialog;

        public GroupAddressStructureView(IGroupAddressStructureViewModel viewModel, IOpenFileDialog openFileDialog)
        {
            this.viewModel = viewModel;
            // DataContext is set before InitializeComponent, so bindings created while the XAML
            // loads resolve against the view model at once.
            DataContext = viewModel;
            openDialog = openFileDialog;
            InitializeComponent();
        }

        private void OpenGaImportFileDialog(object sender, RoutedEventArgs e)
        {
            openDialog.Title = Properties.Resources.ImportGAsTitle;
            openDialog.Filter = Properties.Resources.ImportGAsFilter;

            // ShowDialog returns a nullable bool, so only an explicit true goes on; cancel or null
            // does nothing.
            if (openDialog.ShowDialog() == true)
            {
                // FilePath is set first, so the operation already holds the path when the command
                // runs with the same file name.
                viewModel.ImportGroupAddressOperation.FilePath = openDialog.FileName;
                viewModel.ImportGroupAddressesCommand.Execute(openDialog.FileName);
            }
        }
    }
}
