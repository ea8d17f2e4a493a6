namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer.XML
{
  using System.Xml;

  /// <summary>
  /// defines the XML-validator.
  /// </summary>
  public interface IXmlSchemaValidator
  {
    /// <summary>Validates the specified XML string.</summary>
    /// <param name="xmlDocument">The XML document.</param>
    void Validate(string xmlDocument);

    /// <summary>Validates the specified XML reader.</summary>
    /// <param name="xmlDocument">The XML document.</param>
    void Validate(XmlReader xmlDocument);
  }
}
