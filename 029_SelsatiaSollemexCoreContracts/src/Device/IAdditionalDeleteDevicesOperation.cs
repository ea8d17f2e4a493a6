/*
 * Declares one operation over a repository and any number of physical devices.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
   public interface IAdditionalDeleteDevicesOperation
   {
      void Execute(IRepository repository, params IPhysicalDeviceModel[] devices);
   }
}
