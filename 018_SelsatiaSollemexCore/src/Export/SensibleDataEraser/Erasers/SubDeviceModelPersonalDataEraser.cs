/*
 * Empties GsmUserName in a sub-device XML element and sets GsmModuleIp to the loopback address
 * 127.0.0.1.
 */
namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Erasers
{
    using System.Xml.Linq;

    internal class SubDeviceModelPersonalDataEraser : SubDeviceModelDataEraserBase
    {
        /// <inheritdoc />
        protected override void InternalExecute(XElement xml)
        {
            xml.PatchXmlNode("GsmUserName");
            xml.PatchXmlNode("GsmModuleIp", "127.0.0.1");
        }
    }
}
