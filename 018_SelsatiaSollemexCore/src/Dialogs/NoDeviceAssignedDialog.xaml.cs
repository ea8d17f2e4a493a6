/*
 * Code-behind for a dialog window that loads its XAML and takes on the application main window's
 * icon.
 */
using System.Windows;
using Selsatia.Sollemex.CustomControls;

namespace Selsatia.Sollemex.Core.Dialogs
{
    /// <summary>
    /// Interaktionslogik für NoDeviceAssignedDialog.xaml
    /// </summary>
    public partial class NoDeviceAssignedDialog : SelsatiaWindow
    {
        public NoDeviceAssignedDialog() 
        {
            InitializeComponent();
            Icon = Application.Current.MainWindow.Icon;
        }
    }
}
