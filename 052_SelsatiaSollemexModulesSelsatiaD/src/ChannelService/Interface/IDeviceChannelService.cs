namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelService.Interface
{
    using System.Collections.Generic;
    using Selsatia.Sollemex.Core.DataPoints.Interfaces;

    /// <summary>
    /// Gives access to the logical devices and function channels described by a device's
    /// description files.
    /// </summary>
    public interface IDeviceChannelService
    {
        /// <summary>
        /// Gets the definitions, which contain all functions available on a specific device.
        /// </summary>
        IDefinitions Definitions { get; }

        /// <summary>
        /// Gets the logicalDevice channels filtered by the <see cref="DeviceDescriptionReader.LogicalDevice.MaxKo"/> element of <paramref name="logicalDevice"/>.
        /// </summary>
        /// <param name="logicalDevice">A logicalDevice element. <seealso cref="GetLogicalDevices"/></param>
        /// <returns>A list of <see cref="DeviceChannelService.Channel"/> objects.</returns>
        IEnumerable<DeviceChannelService.Channel> GetChannels(DeviceDescriptionReader.LogicalDevice logicalDevice);

        /// <summary>
        /// Gets the logical devices defined in the description file <see cref="DeviceDescriptionReader...config.xml"/> located at the device.
        /// </summary>
        /// <returns>The list of <see cref="DeviceDescriptionReader.LogicalDevice"/> objects.</returns>
        IEnumerable<DeviceDescriptionReader.LogicalDevice> GetLogicalDevices();
    }
}
