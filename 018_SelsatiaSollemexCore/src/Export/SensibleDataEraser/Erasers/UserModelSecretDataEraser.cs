/*
 * Empties PinCode, AlarmPinCode, Password and PasswordComment in user XML and sets ResetPassword
 * to "false", the XML text XmlConvert gives for the boolean.
 */
namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Erasers
{
    using System.Xml;
    using System.Xml.Linq;

    internal class UserModelSecretDataEraser : UserModelDataEraserBase
    {
        /// <inheritdoc />
        protected override void InternalExecute(XElement xml)
        {
            xml.PatchXmlNode("PinCode");
            xml.PatchXmlNode("AlarmPinCode");
            xml.PatchXmlNode("Password");
            xml.PatchXmlNode("ResetPassword", XmlConvert.ToString(false));
            xml.PatchXmlNode("PasswordComment");
        }
    }
}
