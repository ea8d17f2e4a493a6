/*
 * Patches DeviceCredentialsContent with null, the same node the personal-data device eraser
 * targets.
 */
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Erasers
{
    class DeviceModelSecretDataEraser : DeviceModelDataEraserBase
    {

        protected override void InternalExecute(XElement xml) {
            xml.PatchXmlNode("DeviceCredentialsContent", null);
        }
    }
}
