/*
 * Contract for querying a device definition: it lists sub-devices, their channel instance data and
 * their channels, looks up a single channel by sub-device and type URN, and reports the system
 * type. The channel and sub-device types are nested types of DeviceDescriptionReader and
 * DeviceDefinitionService, brought in through the static using and the Channel alias.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelService.Interface
{
    using System.Collections.Generic;

    using Selsatia.Sollemex.Core.Contracts;
    using static Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelService.DeviceDefinitionService;

    using Channel = Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelService.DeviceDefinitionService.Channel;

    public interface IDeviceDefinitionService
    {
        IEnumerable<Channel> GetChannels(DeviceDescriptionReader.SubDevice subDevice);

        IEnumerable<DeviceDescriptionReader.SubDevice> GetSubDevices();

        IEnumerable<DeviceDescriptionReader.ChannelInstanceData> GetChannelDeviceDefinition(DeviceDescriptionReader.SubDevice subDevice);

        /// <summary>
        /// This overload takes channel instance data, where the other GetChannels overload takes a
        /// sub-device.
        /// </summary>
        IEnumerable<Channel> GetChannels(DeviceDescriptionReader.ChannelInstanceData channelInstanceData);

        Channel GetChannel(DeviceDescriptionReader.SubDevice subDevice, string typeUrn);

        SystemTypeEnum GetSystemType();
    }
}
