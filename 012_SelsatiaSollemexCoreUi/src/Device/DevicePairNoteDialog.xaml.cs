using System.Windows;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Ui.Device
{
    /// <summary>
    /// The modal note shown before a device is paired (IDevicePairNoteDialogViewModel). The dialog service resolves it by this name and sets the view
    /// model as its DataContext. Its layout is the plainest one the view model needs: the backup note, start, go to the
    /// action center (where the configuration offers it) and cancel.
    /// </summary>
    public partial class DevicePairNoteDialog
    {
        public DevicePairNoteDialog()
        {
            InitializeComponent();

            // The main window may be absent, in which case the dialog keeps no icon.
            Icon = Application.Current.MainWindow?.Icon;
        }

        private void OnStartClick(object sender, RoutedEventArgs e)
        {
            ((IDevicePairNoteDialogViewModel)DataContext).StartCommand();
        }

        private void OnGoToActionCenterClick(object sender, RoutedEventArgs e)
        {
            ((IDevicePairNoteDialogViewModel)DataContext).GoToActionCenterCommand();
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            ((IDevicePairNoteDialogViewModel)DataContext).CancelCommand();
        }
    }
}
