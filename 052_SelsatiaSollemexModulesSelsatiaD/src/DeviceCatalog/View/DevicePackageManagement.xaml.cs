/*
 * Code-behind for the package management view; the view model is set as DataContext before
 * InitializeComponent, so bindings created while the markup loads already see it.
 */
using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.Interfaces;
// ReSharper disable All

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.View
{
    /// <summary>
    ///     Interaction logic for DevicePackageManagement.xaml
    /// </summary>
    public partial class DevicePackageManagement
    {
        public DevicePackageManagement(IDevicePackageManagementViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
