/*
 * Contract that builds a device information collection from a sequence of XML elements.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelCreationInformation
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    public interface IDeviceInformationCollectionFactory
    {
        IDeviceInformationCollection Create(IEnumerable<XElement> xmlElements);
    }
}
