/*
 * Wraps the channel list parsed from a device XML element; DeviceInformationCollectionFactory
 * builds it through the nested Factory.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelCreationInformation
{
    public class DeviceInformation : IDeviceInformation
    {
        public IEnumerable<DefaultChannelInformation> Channels { get; internal set; }

        internal class Factory
        {
            public static IDeviceInformation Create(XElement deviceInformationXml)
            {
                // Channels holds the lazy sequence, so a missing "channels" element or a bad count
                // only throws when Channels is enumerated.
                var channelCreationInformation = DefaultChannelInformation.Factory.Create(deviceInformationXml.Element("channels"));

                return new DeviceInformation { Channels = channelCreationInformation };
            }
        }
    }
}
