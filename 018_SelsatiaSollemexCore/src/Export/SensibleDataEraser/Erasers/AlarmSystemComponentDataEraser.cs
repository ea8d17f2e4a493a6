using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Erasers
{
    /// <summary>
    /// Clears the hardware id of the alarm system components of a sub device.
    /// </summary>
    internal class AlarmSystemComponentDataEraser : XmlContentEraserBase
    {
        protected override Regex Match { get; } =
            new Regex(@"^" + QualifiedNames.Projects + $@"/{Constants.GuidFileExpression}/" +
                      QualifiedNames.ProjectParts + $@"/{Constants.GuidFileExpression}/" +
                      QualifiedNames.Devices + $@"/{Constants.GuidFileExpression}/" +
                      QualifiedNames.SubDevices + $@"/{Constants.GuidFileExpression}/" +
                      QualifiedNames.Components + $@"/{Constants.GuidFileExpression}.xml$");

        protected override void InternalExecute(XElement xml)
        {
            xml.PatchXmlNode("HardwareId", null);
        }
    }
}
