/*
 * Code-behind for a side-bar view that binds straight to the view-model incarnator it receives,
 * then registers itself with the control resetter as an unreachable control.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
using Selsatia.Sollemex.Modules.SelsatiaDevice.ViewModel;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.View
{
    public partial class SelsatiaDeviceSideBarView
    {
        public SelsatiaDeviceSideBarView(IViewModelIncarnator<ISelsatiaDeviceSideBarViewModel, IPhysicalDeviceModel> viewModelIncarnator, IControlResetter controlresetter)
        {
            // The incarnator itself, not a view model it produces, becomes the DataContext, so
            // XAML bindings must resolve against the incarnator.
            DataContext = viewModelIncarnator;
            InitializeComponent();
            // Registration happens only after InitializeComponent, so the resetter receives the
            // fully built control.
            controlresetter.AddUnreachableControl(this);
        }
    }
}
