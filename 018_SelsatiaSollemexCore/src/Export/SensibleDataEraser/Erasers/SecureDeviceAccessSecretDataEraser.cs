/*
 * Empties the authorization key and its name and sets SdaAutoConnect to false, but only in XML
 * that has an SdaAuthorizationKey child.
 */
using System;
using System.Xml;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Erasers
{
    class SecureDeviceAccessSecretDataEraser : SecureDeviceAccessDataEraserBase
    {

        /// <summary>
        /// Looks only at direct children in the Selsatia namespace; without a match, SdaAutoConnect
        /// is left unchanged too.
        /// </summary>
        private readonly Predicate<XElement> contentMatch = element
            => element.Element(Constants.SelsatiaNamespace + "SdaAuthorizationKey") != null;

        protected override void InternalExecute(XElement xml) {

            if (!this.contentMatch(xml)) {
                return;
            }

            xml.PatchXmlNode("SdaAuthorizationKey", string.Empty);
            xml.PatchXmlNode("SdaAuthorizationKeyName", string.Empty);
            xml.PatchXmlNode("SdaAutoConnect", XmlConvert.ToString(false));
        }
    }
}
