/*
 * Code-behind for the direct device connection window, built on the module's SelsatiaWindow base
 * type.
 */
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.View
{
    /// <summary>
    /// Interaction logic for ConnectDeviceDirectlyView.xaml
    /// </summary>
    public partial class ConnectDeviceDirectlyView : SelsatiaWindow
    {
        public ConnectDeviceDirectlyView(IConnectDeviceDirectlyViewModel connectDeviceDirectlyViewModel)
        {
            // Only the window's XAML is loaded here, and no DataContext is assigned.
            InitializeComponent();
        }
    }
}
