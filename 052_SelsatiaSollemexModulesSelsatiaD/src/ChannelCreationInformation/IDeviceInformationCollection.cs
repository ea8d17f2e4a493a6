/*
 * Contract that returns the device information entries held by a collection.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelCreationInformation
{
    using System.Collections.Generic;

    public interface IDeviceInformationCollection
    {
        IEnumerable<IDeviceInformation> GetDeviceInformation();
    }
}
