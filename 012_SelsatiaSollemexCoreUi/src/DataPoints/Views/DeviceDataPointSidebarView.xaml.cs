/*
 * Sidebar view for a device data point, displaying the view model passed to its constructor.
 */
using System.CodeDom.Compiler;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using log4net;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui.DataPoints.Views
{
    public partial class DeviceDataPointSidebarView : UserControl
    {
        public DeviceDataPointSidebarView(IDeviceDataPointSidebarViewModel sidebarViewModel)
        {
            // DataContext is set before InitializeComponent, so the XAML's elements get the view
            // model as they are created.
            DataContext = sidebarViewModel;
            InitializeComponent();
        }
    }
}
