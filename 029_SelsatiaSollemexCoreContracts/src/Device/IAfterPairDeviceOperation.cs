/*
 * Offers the same asynchronous check, execute and try-execute steps, taking a physical device.
 */
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
   public interface IAfterPairDeviceOperation
   {
      Task<bool> CanExecute(IPhysicalDeviceModel deviceModel);

      Task Execute(IPhysicalDeviceModel deviceModel);

      Task TryExecute(IPhysicalDeviceModel deviceModel);
   }
}
