/*
 * Builds and shows the licensing dialog for one device and feature context. The injected delegate
 * turns the device and context into a dialog view model, and the dialog service displays it. The
 * factory keeps no state between calls.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.Ui.Licensing
{
  internal class DeviceFeatureLicensingDialogFactory : IDeviceFeatureLicensingDialogFactory
  {
    private readonly IDialogService dialogService;
    private readonly Func<IPhysicalDeviceModel, DeviceFeatureLicenseContextType, IDeviceFeatureLicensingDialogViewModel> createViewModel;

    public DeviceFeatureLicensingDialogFactory(IDialogService dialogService, Func<IPhysicalDeviceModel, DeviceFeatureLicenseContextType, IDeviceFeatureLicensingDialogViewModel> createViewModel)
    {
      this.dialogService = dialogService;

      this.createViewModel = createViewModel;
    }

    public void ShowDialog(IPhysicalDeviceModel deviceModel, DeviceFeatureLicenseContextType featureContext)
    {
      var dialogViewModel = createViewModel.Invoke(deviceModel, featureContext);
      // The task returned by the show call is discarded, so ShowDialog does not wait on it.
      dialogService.ShowDialogWithViewModelAsync(dialogViewModel);
    }
  }
}
