/*
 * Patches the personal and contact fields of an address XML entry with null through PatchXmlNode:
 * customer id, names, company, street address parts, phone, fax, mobile and email.
 */
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Erasers
{
    class AddressesModelSecretDataEraser : XmlContentEraserBase
    {

        /// <summary>
        /// Matches paths such as projects/$&lt;guid&gt;/addresses/$&lt;guid&gt;.xml, anchored at
        /// both ends, where each GUID segment follows Constants.GuidFileExpression; deeper paths do
        /// not match.
        /// </summary>
        protected override Regex Match { get; } =
            new Regex(@"^projects/" +
                      $@"{Constants.GuidFileExpression}/" +
                      QualifiedNames.Addresses +
                      $@"/{Constants.GuidFileExpression}.xml$");

        protected override void InternalExecute(XElement xml) {
            xml.PatchXmlNode("CustomerId", null);
            xml.PatchXmlNode("FirstName", null);
            xml.PatchXmlNode("LastName", null);
            xml.PatchXmlNode("CompanyName", null);
            xml.PatchXmlNode("Street", null);
            xml.PatchXmlNode("HouseNumber", null);
            xml.PatchXmlNode("PostCode", null);
            xml.PatchXmlNode("City", null);
            xml.PatchXmlNode("PhoneNumber", null);
            xml.PatchXmlNode("FaxNumber", null);
            xml.PatchXmlNode("MobilePhoneNumber", null);
            xml.PatchXmlNode("EmailAddress", null);
        }

    }
}
