using Selsatia.Sollemex.Core.Channels.Interfaces;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Interfaces
{
    /// <summary>
    /// Provides channels for a device.
    /// </summary>
    /// <seealso cref="Selsatia.Sollemex.Core.Channels.Interfaces.IChannelModel" />
    public interface IChannelProvider
    {
        /// <summary>
        /// Gets the channel for a device.
        /// </summary>
        /// <param name="deviceModel">The physical device.</param>
        /// <returns>Channel which stores the data points of a specific device.</returns>
        IChannelModel GetChannel(IDeviceModel deviceModel);

        /// <summary>
        /// Gets the data point collection for a device.
        /// </summary>
        /// <param name="physicalDevice">The physical device.</param>
        /// <returns>A collection containing all data points for a specific device.</returns>
        IServiceObjectReadOnlyCollection GetDataPointCollection(IDeviceModel physicalDevice);
    }
}
