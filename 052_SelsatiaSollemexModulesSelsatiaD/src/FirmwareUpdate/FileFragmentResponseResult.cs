namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
  using System;
  using System.CodeDom.Compiler;
  using System.Xml.Serialization;


  /// <summary>file fragment response result</summary>
  [Serializable]
  [GeneratedCode("xsd", "4.0.30319.1")]
  [XmlType(AnonymousType = true)]
  public enum FileFragmentResponseResult
  {
    /// <summary>
    /// Gips-Server successfully wrote the file fragment to the storage area.
    /// </summary>
    WriteSuccessful,
  }
}
