/*
 * Contract that exposes the default channel information entries of one device description.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelCreationInformation
{
    using System.Collections.Generic;

    public interface IDeviceInformation
    {
        IEnumerable<DefaultChannelInformation> Channels { get; }
    }
}
