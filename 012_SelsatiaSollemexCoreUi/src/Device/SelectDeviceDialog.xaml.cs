using System.Windows;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Ui.Device
{
    /// <summary>
    /// The modal dialog that lets the user pick one of the discovered devices (ISelectDeviceDialogViewModel). The dialog service resolves it by this name and sets the view
    /// model as its DataContext. Its layout is the plainest one the view model needs: the devices to pick from, Ok and cancel.
    /// </summary>
    public partial class SelectDeviceDialog
    {
        public SelectDeviceDialog()
        {
            InitializeComponent();

            // The main window may be absent, in which case the dialog keeps no icon.
            Icon = Application.Current.MainWindow?.Icon;
        }

        private void OnSelectClick(object sender, RoutedEventArgs e)
        {
            ((ISelectDeviceDialogViewModel)DataContext).SelectCommand();
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            ((ISelectDeviceDialogViewModel)DataContext).CloseDialog();
        }
    }
}
