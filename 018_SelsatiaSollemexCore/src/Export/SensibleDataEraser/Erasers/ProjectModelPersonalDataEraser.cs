/*
 * Patches a project's coordinates, VPN server, portal host and VPN ports with null, and sets
 * UseOpenVPN to the XML boolean text false produced by XmlConvert.
 */
using System.Xml;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Erasers
{
    class ProjectModelPersonalDataEraser : ProjectModelDataEraserBase
    {

        protected override void InternalExecute(XElement xml) {
            xml.PatchXmlNode("Longitude", null);
            xml.PatchXmlNode("Latitude", null);
            xml.PatchXmlNode("VpnServerName", null);
            xml.PatchXmlNode("PortalHostName", null);
            xml.PatchXmlNode("VpnInstallerPort", null);
            xml.PatchXmlNode("VpnUserPort", null);
            xml.PatchXmlNode("UseOpenVPN", XmlConvert.ToString(false));
        }
    }
}
