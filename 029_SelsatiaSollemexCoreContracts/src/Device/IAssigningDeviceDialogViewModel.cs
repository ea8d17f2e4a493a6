/*
 * Declares a dialog view model that yields a device operation result, with an asynchronous call
 * that pairs a physical device with a discovered device.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
   public interface IAssigningDeviceDialogViewModel : IDialogViewModel<IDeviceOperationResult>
   {
      Task<IDeviceOperationResult> PairDeviceAsync(IPhysicalDeviceModel model, IDiscoveredDeviceModel discoveredDeviceModel);
   }
}
