/*
 * Patches a project's PortalPassword and Password nodes with null; location and VPN fields are
 * left to the personal-data eraser.
 */
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Erasers
{
    class ProjectModelSecretDataEraser : ProjectModelDataEraserBase
    {
        protected override void InternalExecute(XElement xml) {
            xml.PatchXmlNode("PortalPassword", null);
            xml.PatchXmlNode("Password", null);
        }
    }
}
