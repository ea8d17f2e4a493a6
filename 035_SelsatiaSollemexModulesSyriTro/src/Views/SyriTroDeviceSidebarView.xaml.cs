/*
 * Hosts a device sidebar bound to a view-model incarnator for physical devices, and registers
 * itself with a control resetter once built.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Modules.SyriTro.Views
{
    /// <summary>
    /// A device sidebar view.
    /// </summary>
    public partial class SyriTroDeviceSideBarView : UserControl
    {
        public SyriTroDeviceSideBarView(IViewModelIncarnator<ISelsatiaDeviceSideBarViewModel, IPhysicalDeviceModel> viewModelIncarnator, IControlResetter controlresetter)
        {
            // Set before InitializeComponent so the XAML bindings see the incarnator when they are
            // created.
            this.DataContext = viewModelIncarnator;
            this.InitializeComponent();
            // Runs after InitializeComponent, so the resetter receives the view with its XAML
            // content already built.
            controlresetter.AddUnreachableControl(this);
        }
    }
}
