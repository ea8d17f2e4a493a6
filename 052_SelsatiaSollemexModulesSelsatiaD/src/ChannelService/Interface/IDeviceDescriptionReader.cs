/*
 * Disposable contract for reading a device description. It lists devices and sub-devices, the
 * channel instance data of a device, and the data point instance data of a channel.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelService.Interface
{
    using System;
    using System.Collections.Generic;

    using Selsatia.Sollemex.Core.Contracts.Device;

    public interface IDeviceDescriptionReader : IDisposable
    {
        IEnumerable<DeviceDescriptionReader.Device> GetDevices();

        IEnumerable<DeviceDescriptionReader.ChannelInstanceData> GetChannelInstanceDataCollection(IDeviceBase device);

        IEnumerable<DeviceDescriptionReader.DataPointInstanceData> GetDataPointInstanceDataCollection(
            DeviceDescriptionReader.ChannelInstanceData channelInstanceData);

        /// <summary>
        /// Returns one data point of the given channel, chosen by its integer index instead of the
        /// whole sequence.
        /// </summary>
        DeviceDescriptionReader.DataPointInstanceData GetDataPointInstanceDataByIndex(
            DeviceDescriptionReader.ChannelInstanceData channelInstanceData,
            int index);

        IEnumerable<DeviceDescriptionReader.SubDevice> GetSubDevices();
    }
}
