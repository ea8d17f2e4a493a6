/*
 * Builds one DeviceInformationCollection from a sequence of component XML elements. Each component
 * that has a "device" child adds one DeviceInformation, in input order, and the others are
 * skipped.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelCreationInformation
{
    public class DeviceInformationCollectionFactory : IDeviceInformationCollectionFactory
    {
        /// <summary>
        /// An empty input sequence gives an empty collection, not null.
        /// </summary>
        public IDeviceInformationCollection Create(IEnumerable<XElement> xmlElements)
        {
            var createDefaultChannels = new DeviceInformationCollection();
            foreach (var componentXml in xmlElements)
            {
                AddDevice(createDefaultChannels, componentXml);
            }

            return createDefaultChannels;
        }

        private void AddDevice(DeviceInformationCollection createDefaultChannels, XElement componentXml)
        {
            // Only the first "device" child is read. For example, three components of which one
            // has no device child give a collection of two.
            var deviceInformationXml = componentXml.Element("device");
            if (deviceInformationXml != null)
            {
                var deviceInformation = DeviceInformation.Factory.Create(deviceInformationXml);
                createDefaultChannels.AddDeviceInformation(deviceInformation);
            }
        }
    }
}
