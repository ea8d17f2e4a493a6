/*
 * Resolves the package of a discovered device from its id and forwards hint and error-localization
 * requests to the services for that package. Both public methods share the same lookup. When the
 * device's package id is null, they return null or a completed task holding null.
 */
namespace Selsatia.Sollemex.Core.DevicePackage
{
   using System.Threading.Tasks;
   using Selsatia.Sollemex.Core.Contracts.Device;
   using Selsatia.Sollemex.Core.Contracts.Discovery;
   using Selsatia.Sollemex.Core.Contracts.DevicePackage;
   using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
   using Selsatia.Sollemex.Core.Contracts.Package;
   using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;


   internal class LocalizedDevicePackageInformationService : ILocalizedDevicePackageInformationService
   {
      private readonly IDiscoveredDeviceCollection discoveredDevices;
      private readonly IPackageDeviceInteractionHintService hintService;
      private readonly IDeviceErrorHelper deviceErrorLocalizer;

      public LocalizedDevicePackageInformationService(
          IDiscoveredDeviceCollection devices,
          IPackageDeviceInteractionHintService hintService,
          IDeviceErrorHelper deviceErrorLocalizer)
      {
         this.discoveredDevices = devices;
         this.hintService = hintService;
         this.deviceErrorLocalizer = deviceErrorLocalizer;
      }

      public IPackageDeviceInteractionHint GetAdvice(DeviceHintEnum deviceHint, string deviceId)
      {
         var packageId = this.GetPackageIdByDeviceId(deviceId);
         // A null package id skips the hint service entirely.
         if (packageId != null)
         {
            return this.hintService.GetHint(packageId, deviceHint);
         }

         return null;
      }

      public Task<IGdsResponseError> GetLocalizedError(IGdsResponseError gdsResponseError, string deviceId)
      {
         var packageId = this.GetPackageIdByDeviceId(deviceId);
         if (packageId != null)
         {
            // The returned task comes straight from the error helper; only the null-package case
            // builds its own completed task.
            return this.deviceErrorLocalizer.GetLocalizedError(gdsResponseError, packageId);
         }

         return Task.FromResult<IGdsResponseError>(null);
      }

      private string GetPackageIdByDeviceId(string deviceId)
      {
         // No check is made on the indexer result before reading PackageId.
         return this.discoveredDevices[deviceId].PackageId;
      }
   }
}
