using System.Windows;
using Selsatia.Sollemex.Core.Contracts.Licensing;

namespace Selsatia.Sollemex.Core.Ui.Licensing
{
  // <summary>
  // This dialog can be used to inform users about their number of licensed
  // unlockable feature points.
  // </summary>
  public partial class DeviceFeatureLicensingDialogView
  {
    /// <summary>
    /// DataContext is set before InitializeComponent so bindings such as the window title resolve
    /// against the view model on first load.
    /// </summary>
    public DeviceFeatureLicensingDialogView(IDeviceFeatureLicensingDialogViewModel viewModel)
    {
      DataContext = viewModel;
      InitializeComponent();
    }
  }
}
