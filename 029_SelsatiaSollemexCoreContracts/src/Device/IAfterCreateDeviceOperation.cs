/*
 * Pairs a synchronous check with synchronous execution for a physical device.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
   public interface IAfterCreateDeviceOperation
   {
      bool CanExecute(IPhysicalDeviceModel deviceModel);
      void Execute(IPhysicalDeviceModel deviceModel);
   }
}
