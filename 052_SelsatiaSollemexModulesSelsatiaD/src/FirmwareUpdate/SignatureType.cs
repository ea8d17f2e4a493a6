namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
  using System;
  using System.CodeDom.Compiler;
  using System.Xml.Serialization;


  /// <summary>items choice type</summary>
  [Serializable]
  [GeneratedCode("xsd", "4.0.30319.1")]
  [XmlType(Namespace = "http://www.w3.org/2000/09/xmldsig#", IncludeInSchema = false)]
  public enum ItemsChoiceType
  {
    /// <remarks/>
    [XmlEnum("##any:")]
    Item,

    /// <remarks/>
    X509CRL,

    /// <remarks/>
    X509Certificate,

    /// <remarks/>
    X509IssuerSerial,

    /// <remarks/>
    X509SKI,

    /// <remarks/>
    X509SubjectName,
  }

  /// <remarks/>
  [Serializable]
  [GeneratedCode("xsd", "4.0.30319.1")]
  [XmlType(Namespace = "http://www.w3.org/2000/09/xmldsig#", IncludeInSchema = false)]
  public enum ItemsChoiceType1
  {
    /// <remarks/>
    [XmlEnum("##any:")]
    Item,

    /// <remarks/>
    PGPKeyID,

    /// <remarks/>
    PGPKeyPacket,
  }

  /// <remarks/>
  [Serializable]
  [GeneratedCode("xsd", "4.0.30319.1")]
  [XmlType(Namespace = "http://www.w3.org/2000/09/xmldsig#", IncludeInSchema = false)]
  public enum ItemsChoiceType2
  {
    /// <remarks/>
    [XmlEnum("##any:")]
    Item,

    /// <remarks/>
    KeyName,

    /// <remarks/>
    KeyValue,

    /// <remarks/>
    MgmtData,

    /// <remarks/>
    PGPData,

    /// <remarks/>
    RetrievalMethod,

    /// <remarks/>
    SPKIData,

    /// <remarks/>
    X509Data,
  }
}
