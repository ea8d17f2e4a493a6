using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Erasers
{
    class DeviceModelSecretDataEraser : DeviceModelDataEraserBase
    {

        /// <summary>
        /// Intentionally clears nothing.
        /// </summary>
        protected override void InternalExecute(XElement xml) {
        }
    }
}
