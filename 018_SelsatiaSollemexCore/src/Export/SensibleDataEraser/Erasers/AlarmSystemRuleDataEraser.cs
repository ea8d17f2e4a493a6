using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Erasers
{
    /// <summary>
    /// Clears the monitoring station account number of the alarm system rules of a project part.
    /// </summary>
    internal class AlarmSystemRuleDataEraser : XmlContentEraserBase
    {
        protected override Regex Match { get; } =
            new Regex(@"^" + QualifiedNames.Projects + $@"/{Constants.GuidFileExpression}/" +
                      QualifiedNames.ProjectParts + $@"/{Constants.GuidFileExpression}/" +
                      QualifiedNames.AlarmSystemRules + $@"/{Constants.GuidFileExpression}.xml$");

        protected override void InternalExecute(XElement xml)
        {
            xml.PatchXmlNode("AccountNumber", null);
        }
    }
}
