/*
 * Declares asynchronous check, execute and try-execute steps for a physical device.
 */
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
   public interface IAfterDeleteDeviceOperation
   {
      Task<bool> CanExecute(IPhysicalDeviceModel deviceModel);

      Task Execute(IPhysicalDeviceModel deviceModel);

      Task TryExecute(IPhysicalDeviceModel deviceModel);
   }
}
