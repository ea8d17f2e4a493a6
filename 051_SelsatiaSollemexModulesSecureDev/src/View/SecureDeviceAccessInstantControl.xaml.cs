/*
 * Code-behind of the SDA connect toggle control, whose data context is the connection status view
 * model it is given.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.View
{
    public partial class SecureDeviceAccessInstantControl : UserControl
    {
        public SecureDeviceAccessInstantControl(ISdaConnectionStatusViewModel viewModel)
        {
            // The data context is set before InitializeComponent so the XAML bindings find the
            // view model from the start.
            this.DataContext = viewModel;
            InitializeComponent();
        }
    }
}
