namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
  using System;
  using System.CodeDom.Compiler;
  using System.Xml.Serialization;

  /// <summary>file transfer meta data base type hash algorithm</summary>
  [Serializable]
  [GeneratedCode("xsd", "4.0.30319.1")]
  [XmlType(AnonymousType = true)]
  public enum FileTransferMetaDataBaseTypeHashAlgorithm
  {
    /// <summary>sha 256</summary>
    sha256,

    /// <summary>sha 512</summary>
    sha512,
  }
}
