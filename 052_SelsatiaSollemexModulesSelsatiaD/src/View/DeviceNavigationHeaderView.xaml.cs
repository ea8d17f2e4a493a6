/*
 * Code-behind for the device navigation header view. Its data context is an incarnator that
 * produces device navigation view models from device models.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.SelsatiaDevice.ViewModel;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.View
{
    /// <summary>
    /// Interaction logic for DeviceNavigationHeaderView.xaml
    /// </summary>
    public partial class DeviceNavigationHeaderView : UserControl
    {
        public DeviceNavigationHeaderView(IViewModelIncarnator<IDeviceNavigationViewModel, IDeviceModel> incarnator)
        {
            // The data context is assigned before InitializeComponent, so XAML bindings resolve
            // against the incarnator as soon as they are created.
            this.DataContext = incarnator;
            InitializeComponent();
        }
    }
}
