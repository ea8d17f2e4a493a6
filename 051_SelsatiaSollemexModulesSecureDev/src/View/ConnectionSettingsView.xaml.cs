/*
 * A WPF view for secure-device connection settings that Prism's ViewSortHint orders among region
 * views; its constructor can take a view model to bind.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.ViewModel;
using Prism.Regions;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.View
{
    [ViewSortHint("300")]
    public partial class ConnectionSettingsView : UserControl
    {
        /// <summary>
        /// Leaves DataContext unset, so bindings use whatever the visual tree inherits.
        /// </summary>
        public ConnectionSettingsView()
        {
            InitializeComponent();
        }

        public ConnectionSettingsView(IConnectionSettingsViewModel viewModel)
        {
            // Set before InitializeComponent, so XAML bindings see the view model when created.
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
