/*
 * Builds a discovered-device view model from its model asynchronously, so callers must await the
 * returned task.
 */
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Contracts.Discovery
{
    public interface IDiscoveredDeviceViewModelFactory
    {
        Task<IDiscoveredDeviceViewModel> CreateViewModel(IDiscoveredDeviceModel model);
    }
}
