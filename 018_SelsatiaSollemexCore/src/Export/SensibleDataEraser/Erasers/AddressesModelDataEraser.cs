/*
 * Clears personal contact data from an exported address entry. Each listed field is patched with
 * null. Match selects only paths of the form projects/$<guid>/addresses/$<guid>.xml, with each
 * guid written as 8-4-4-4-12 hex digits.
 */
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Erasers
{
	internal class AddressesModelDataEraser : XmlContentEraserBase.XmlPersonalDataEraser
	{
		protected override void InternalExecute(XElement xml)
		{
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

		protected override Regex Match { get; } = new Regex(@"^projects/\$[A-Fa-f0-9]{8}(?:-[A-Fa-f0-9]{4}){3}-[A-Fa-f0-9]{12}/addresses/\$[A-Fa-f0-9]{8}(?:-[A-Fa-f0-9]{4}){3}-[A-Fa-f0-9]{12}.xml$");
	}
}
