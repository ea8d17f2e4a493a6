namespace Selsatia.Gips.Device.DefaultImplementationXml.Firmware
{
  using System;
  using System.CodeDom.Compiler;
  using System.Xml.Serialization;

  /// <summary>firmware description response result</summary>
  [Serializable]
  [GeneratedCode("xsd", "4.0.30319.1")]
  [XmlType(AnonymousType = true)]
  public enum FirmwareDescriptionResponseResult
  {
    /// <summary>
    /// The device accessor reset implicitly
    /// </summary>
    ResetImplicitly,

    /// <summary>
    /// The device accessor requested a reset
    /// </summary>
    ResetNeeded,
  }
}
