/*
 * Personal-data eraser for user XML whose InternalExecute changes nothing.
 */
namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Erasers
{
    using System.Xml.Linq;

    internal class UserModelPersonalDataEraser : UserModelDataEraserBase
    {
        /// <inheritdoc />
        protected override void InternalExecute(XElement xml)
        {
        }
    }
}
