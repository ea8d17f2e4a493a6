using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.Parser.Upnp;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Models.Parser.Upnp
{
    /// <summary>
    /// Parses a UPnP device description (root/device); elements are matched by local name, so any
    /// namespace is accepted.
    /// </summary>
    public class DeviceDescriptionParser : IDeviceDescriptionParser
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(DeviceDescriptionParser));

        /// <summary>
        /// Null for malformed XML or a document without a device element; a missing value is null.
        /// </summary>
        public IDeviceDescription Parse(string xmlDocument)
        {
            XDocument document;
            try
            {
                document = XDocument.Parse(xmlDocument);
            }
            catch (XmlException e)
            {
                Log.Debug("UPnP device description is not valid XML", e);
                return null;
            }

            var device = document.Root?.Elements().FirstOrDefault(e => e.Name.LocalName == "device");
            if (device == null)
                return null;

            string Value(string name) => device.Elements().FirstOrDefault(e => e.Name.LocalName == name)?.Value.Trim();

            return new DeviceDescription(Value("deviceType"), Value("friendlyName"), Value("modelName"), Value("modelURL"), Value("UDN"), Value("presentationURL"));
        }
    }
}
