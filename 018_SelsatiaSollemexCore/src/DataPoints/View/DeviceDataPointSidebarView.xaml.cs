/*
 * Code-behind for a sidebar view of device data points that only loads the layout defined in its
 * XAML.
 */
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.DataPoints.View
{
    /// <summary>
    /// Interaction logic for DeviceDataPointSidebarView.xaml
    /// </summary>
    public partial class DeviceDataPointSidebarView : UserControl
    {
        public DeviceDataPointSidebarView()
        {
            InitializeComponent();
        }
    }
}
