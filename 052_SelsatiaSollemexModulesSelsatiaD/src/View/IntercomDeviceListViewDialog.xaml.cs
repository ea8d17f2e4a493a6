/*
 * Code-behind for a dialog window that copies the icon of the application's main window before
 * building its XAML-defined content.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.CustomControls;
using Application = System.Windows.Application;
using Selsatia.Sollemex.Modules.SelsatiaDevice.ViewModel;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.View
{
    /// <summary>
    /// Interaction logic for IntercomDeviceListViewDialog.xaml
    /// </summary>
    public partial class IntercomDeviceListViewDialog : SelsatiaWindow
    {
        public IntercomDeviceListViewDialog()
        {
            // The null-conditional leaves Icon null, rather than throwing, when no main window is
            // set.
            Icon = Application.Current.MainWindow?.Icon;
            InitializeComponent();
        }
    }
}
