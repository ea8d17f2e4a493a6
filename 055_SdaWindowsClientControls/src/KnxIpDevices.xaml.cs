using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.CustomControls;
using SdaWindowsClient.Properties;

namespace SdaWindowsClient.Controls
{
    /// <summary>
    /// Interaction logic for KnxIpDevices.xaml
    /// </summary>
    public partial class KnxIpDevices : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public KnxIpDevices()
        {
            // Loads KnxIpDevices.xaml; its root is named controlCenterControl, so bindings by that
            // name target this control.
            InitializeComponent();
        }
    }
}
