/*
 * Contract that creates a device description reader from information of any type T.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.DeviceDescription
{
    using Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelService.Interface;

    public interface IDeviceDescriptionReaderFactory
    {
        IDeviceDescriptionReader Create<T>(T information);
    }
}
