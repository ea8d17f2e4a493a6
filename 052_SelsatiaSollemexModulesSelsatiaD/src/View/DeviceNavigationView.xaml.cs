/*
 * Code-behind for the device navigation content: it binds the view to an incarnator pairing the
 * device navigation view model with the physical device model, then loads the XAML.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.View
{
    ///<summary>
    /// Navigation page inner content view
    ///</summary>
    public partial class DeviceNavigationView : UserControl
    {
        public DeviceNavigationView(IViewModelIncarnator<IDeviceNavigationViewModel, IPhysicalDeviceModel> incarnator)
        {
            // XAML bindings are evaluated against the incarnator object, which is assigned before
            // InitializeComponent loads the markup.
            this.DataContext = incarnator;
            InitializeComponent();
        }
    }
}
