/*
 * Offers a data point view for a physical device. It builds a flat-list view model from the
 * device, then builds the list view from that view model, using the two factory delegates supplied
 * at construction.
 */
namespace Selsatia.Sollemex.Core.Ui.DataPoints.Views {
  using System;
  using System.Windows.Controls;
  using Contracts.DataPoints;

  using Contracts.Device;

  using Interfaces.DataPoints;

  public class DeviceDataPointViewCandidate : IDataPointViewCandidate {
    private readonly Func<IPhysicalDeviceModel, IDeviceDataPointFlatListViewModel> createViewModel;
    private readonly Func<IDeviceDataPointFlatListViewModel, DeviceDataPointList> createView;

    public DeviceDataPointViewCandidate(Func<IPhysicalDeviceModel, IDeviceDataPointFlatListViewModel> createViewModel, Func<IDeviceDataPointFlatListViewModel, DeviceDataPointList> createView) {
      this.createViewModel = createViewModel;
      this.createView = createView;
    }

    /// <summary>
    /// This candidate accepts every device, whatever the model passed in.
    /// </summary>
    public bool CanShow(IPhysicalDeviceModel physicalDeviceModel) {
      return true;
    }

    public Control Show(IPhysicalDeviceModel physicalDeviceModel) {
      if (CanShow(physicalDeviceModel)) {
        // The view model is created first because the view factory takes it as its only input.
        var viewModel = createViewModel(physicalDeviceModel);
        return createView(viewModel);
      }
      // Returns an empty control when CanShow rejects the device.
      return new ContentControl();
    }
  }
}
