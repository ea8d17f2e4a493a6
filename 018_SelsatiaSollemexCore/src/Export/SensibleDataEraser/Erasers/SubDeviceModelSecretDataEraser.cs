/*
 * Empties the GsmPassword and GsmSimPin elements of a sub-device XML element; a missing element is
 * only logged.
 */
namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Erasers
{
    using System.Xml.Linq;

    internal class SubDeviceModelSecretDataEraser : SubDeviceModelDataEraserBase
    {
        /// <inheritdoc />
        protected override void InternalExecute(XElement xml)
        {
            xml.PatchXmlNode("GsmPassword");
            xml.PatchXmlNode("GsmSimPin");
        }
    }
}
