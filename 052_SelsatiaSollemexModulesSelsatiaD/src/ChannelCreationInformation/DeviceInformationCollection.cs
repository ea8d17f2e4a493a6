/*
 * Ordered list of device information items, filled only through the internal add method by the
 * factory in this assembly.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelCreationInformation
{
    public class DeviceInformationCollection : IDeviceInformationCollection
    {
        private readonly IList<IDeviceInformation> list = new List<IDeviceInformation>();
    
        public IEnumerable<IDeviceInformation> GetDeviceInformation()
        {
            // Returns the live list rather than a copy, so later additions show up in sequences
            // already handed out.
            return list;
        }

        internal void AddDeviceInformation(IDeviceInformation deviceInformation)
        {
            list.Add(deviceInformation);
        }
    }
}
