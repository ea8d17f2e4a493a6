using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Erasers
{
    class AlarmSystemRuleTargetPersonalDataEraser : AlarmSystemRuleTargetDataEraserBase
    {

        protected override void InternalExecute(XElement xml) {

            xml.PatchXmlNode("IpAddress", "127.0.0.1");
            xml.PatchXmlNode("Port", null);
            xml.PatchXmlNode("AlternativeIpAddress", "127.0.0.1");
            xml.PatchXmlNode("AlternativePort", null);
            xml.PatchXmlNode("PhoneNumber", null);
            // The element name is spelled this way and must match the XML exactly.
            xml.PatchXmlNode("AlternativPhoneNumber", null);

        }

    }
}
