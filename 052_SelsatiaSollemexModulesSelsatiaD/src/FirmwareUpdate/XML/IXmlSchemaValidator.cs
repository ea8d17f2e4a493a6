/*
 * Contract that validates an XML document given either as a string or as an XmlReader.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.XML
{
    using System.Xml;

    public interface IXmlSchemaValidator
    {
        void Validate(string xmlDocument);

        void Validate(XmlReader xmlDocument);
    }
}
