/*
 * Provides asynchronous check, execute and try-execute steps that each receive a physical device.
 */
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
   public interface IAfterUnpairDeviceOperation
   {
      Task<bool> CanExecute(IPhysicalDeviceModel deviceModel);

      Task Execute(IPhysicalDeviceModel deviceModel);

      Task TryExecute(IPhysicalDeviceModel deviceModel);
   }
}
