namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
  using System;
  using System.CodeDom.Compiler;
  using System.Xml.Serialization;

  /// <summary>device execute operation xml code</summary>
  [Serializable]
  [GeneratedCode("xsd", "4.0.30319.1")]
  [XmlType(AnonymousType = true)]
  public enum DeviceExecuteOperationXmlCode
  {
    /// <summary>Defines a system device request for reset.</summary>
    ResetDevice,
  }
}
