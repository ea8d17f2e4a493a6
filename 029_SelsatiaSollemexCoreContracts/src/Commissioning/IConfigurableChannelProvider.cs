/*
 * Picks the configurable channel of a physical device as a simple channel model.
 */
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface IConfigurableChannelProvider
    {
        IChannelSimpleModel GetChannel(IPhysicalDeviceModel physicalDeviceModel);
    }
}
