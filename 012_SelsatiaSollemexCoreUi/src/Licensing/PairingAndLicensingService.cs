/*
 * Pairs a device when needed and then pulls its licenses. A device counts as paired when any
 * paired device has the same DeviceId, and in that case pairing is skipped.
 */
using System.Linq;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Ui.Licensing
{
  internal class PairingAndLicensingService : IPairingAndLicensingService
  {
    private readonly IDevicesCollectionProvider devicesCollectionProvider;
    private readonly IDevicePairService devicePairService;
    private readonly ILicenseService licenseService;

    public PairingAndLicensingService(
      IDevicesCollectionProvider devicesCollectionProvider,
      IDevicePairService devicePairService,
      ILicenseService licenseService)
    {
      this.devicesCollectionProvider = devicesCollectionProvider;
      this.devicePairService = devicePairService;
      this.licenseService = licenseService;
    }

    public async Task PairDeviceAndRetrieveLicenses(IPhysicalDeviceModel device)
    {
      var deviceAlreadyPaired = devicesCollectionProvider.GetAllPairedDevices().Any(pairedDevice => pairedDevice.DeviceId == device.DeviceId);

      // The result stays null for an already paired device. Otherwise licenses are retrieved only
      // when pairing reports Success, so any other result ends the call without retrieval.
      // ConfigureAwait(false) lets the retrieval continue off the caller's context.
      var result = deviceAlreadyPaired
        ? null
        : await devicePairService.Execute(device).ConfigureAwait(false);

      if (deviceAlreadyPaired || result?.Result == ResultEnum.Success)
      {
        RetrieveLicensesAndShowNotifier(device);
      }
    }

    private void RetrieveLicensesAndShowNotifier(IPhysicalDeviceModel physicalDeviceModel)
    {
      licenseService.AddLicensesFromDeviceAndShowNotifier(physicalDeviceModel);
    }
  }
}
