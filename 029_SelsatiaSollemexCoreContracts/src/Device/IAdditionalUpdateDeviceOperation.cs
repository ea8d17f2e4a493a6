/*
 * Declares a device update step. The check uses the device, its previous firmware version and the
 * package device model. Execution is given the repository plus the channels that were newly
 * created and those that were removed.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
   public interface IAdditionalUpdateDeviceOperation
   {
      bool CanExecute(IPhysicalDeviceModel deviceToUpdate, System.Version oldDeviceFirmwareVersion, IPackageDeviceModel devicePackageModel);

      void Execute(IPhysicalDeviceModel deviceToUpdate, IPackageDeviceModel devicePackageModel, IRepository repository,
         IEnumerable<IChannelModel> newCreatedChannels, IEnumerable<IChannelModel> removedChannels);
   }
}
