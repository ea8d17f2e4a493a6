/*
 * Patches only the CrypticalKey node of a rule target with null, leaving addresses and ports to
 * the personal-data eraser.
 */
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Erasers
{
    class AlarmSystemRuleTargetSecretDataEraser : AlarmSystemRuleTargetDataEraserBase
    {

        protected override void InternalExecute(XElement xml) {
            xml.PatchXmlNode("CrypticalKey", null);
        }
    }
}
