/*
 * Code-behind for the no-device-assigned window. It loads its XAML and then copies the application
 * main window's icon, which leaves Icon null when there is no main window.
 */
namespace Selsatia.Sollemex.Core.Ui.Dialogs
{
    using System.Windows;

    /// <summary>
    /// Interaction logic for NoDeviceAssignedDialog.xaml
    /// </summary>
    public partial class NoDeviceAssignedDialog : Sollemex.CustomControls.SelsatiaWindow
    {
        public NoDeviceAssignedDialog()
        {
            this.InitializeComponent();

            this.Icon = Application.Current.MainWindow?.Icon;
        }
    }
}
