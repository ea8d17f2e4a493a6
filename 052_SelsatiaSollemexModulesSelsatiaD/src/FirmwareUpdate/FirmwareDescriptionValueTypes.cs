namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
    using System;
    using System.Xml;
    using System.Xml.Serialization;

    // Value types of FirmwareDescription.xml that FirmwareDescription (FirmwareDescriptionData.cs) holds; nothing reads them
    // but the serializer, so each keeps its element's text (and the signature its XML) as read.

    /// <summary>The package's XML signature, kept as read.</summary>
    [Serializable]
    [XmlType(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
    public class SignatureType
    {
        [XmlAttribute(DataType = "ID")]
        public string Id { get; set; }

        [XmlAnyElement]
        public XmlElement[] Any { get; set; }
    }

    /// <summary>Manufacturer id of the firmware's device.</summary>
    [Serializable]
    public class ManufacturerValueType
    {
        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>Model id of the firmware's device.</summary>
    [Serializable]
    public class ModelValueType
    {
        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>A version in the form major.minor.build.revision.</summary>
    [Serializable]
    public class GipsMajorMinorBuildRevisionValueType
    {
        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>A hardware revision the firmware supports.</summary>
    [Serializable]
    public class HwRevValueType
    {
        [XmlText]
        public string Value { get; set; }
    }
}
