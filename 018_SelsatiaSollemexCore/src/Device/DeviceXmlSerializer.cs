/*
 * Turns a device into XML by loading the device template, writing its entity name, type and
 * firmware version into named nodes through the XML interpreter, and returning the interpreter's
 * resulting element.
 */
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Device
{
    public class DeviceXmlSerializer : IDeviceSerializer
    {
        private readonly IXmlInterpreter xmlInterpreter;
        private readonly ITemplateFetcher templateFetcher;

        public DeviceXmlSerializer(IXmlInterpreter xmlInterpreter, ITemplateFetcher templateFetcher)
        {
            this.xmlInterpreter = xmlInterpreter;
            this.templateFetcher = templateFetcher;
        }

        public XElement Execute(IDeviceInfo model)
        {
            XElement template = templateFetcher.GetTemplate(EntityType.Device);
            // The interpreter is stateful: XmlFile must be assigned before SetNode is called, and
            // the returned element is whatever XmlFile holds after the three writes.
            xmlInterpreter.XmlFile = template;
            xmlInterpreter.SetNode("EntityName", model.EntityName);
            xmlInterpreter.SetNode("DeviceType", model.Type);
            xmlInterpreter.SetNode("FirmwareVersion", model.FirmwareVersion);

            return xmlInterpreter.XmlFile;
        }
    }
}
