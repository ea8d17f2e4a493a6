/*
 * Sets IsSdaActive to the XML text false and patches the connector id and device name with an
 * empty string rather than null.
 */
using System.Xml;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Erasers
{
    class SecureDeviceAccessPersonalDataEraser : SecureDeviceAccessDataEraserBase
    {

        protected override void InternalExecute(XElement xml) {

            xml.PatchXmlNode("IsSdaActive", XmlConvert.ToString(false));
            xml.PatchXmlNode("SdaShortConnectorId", string.Empty);
            xml.PatchXmlNode("SdaDeviceName", string.Empty);
        }
    }
}
