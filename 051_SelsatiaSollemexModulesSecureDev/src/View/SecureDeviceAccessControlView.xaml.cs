/*
 * Code-behind of the SDA control view, a headered items control whose data context is the view
 * model it is given.
 */
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.View
{
    public partial class SecureDeviceAccessControlView : HeaderedItemsControl
    {
        public SecureDeviceAccessControlView(ISecureDeviceAccessControlViewModel viewModel)
        {
            // The data context is set before InitializeComponent so the XAML bindings find the
            // view model from the start.
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
