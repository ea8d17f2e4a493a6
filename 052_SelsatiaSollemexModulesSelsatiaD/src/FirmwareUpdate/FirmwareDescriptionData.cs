namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Text;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer.XML;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.XML;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.Properties;
    using Type = System.Type;
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlRoot("StringParameter", Namespace = "", IsNullable = false)]
    public class StringNameValueType : StringValueType
    {

        private string nameField;


        [XmlAttribute]
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }
    }

    [Serializable]
    [XmlInclude(typeof(StringNameValueType))]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class StringValueType
    {

        private string valueField;


        [XmlAttribute]
        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlRoot("HexParameter", Namespace = "", IsNullable = false)]
    public class HexNameValueType : HexValueType
    {

        private string nameField;


        [XmlAttribute]
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }
    }

    [Serializable]
    [XmlInclude(typeof(HexNameValueType))]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class HexValueType
    {

        private string valueField;


        [XmlAttribute]
        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlRoot("IntParameter", Namespace = "", IsNullable = false)]
    public class IntNameValueType : IntValueType
    {

        private string nameField;


        [XmlAttribute]
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }
    }

    [Serializable]
    [XmlInclude(typeof(IntNameValueType))]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class IntValueType
    {

        private int valueField;


        [XmlAttribute]
        public int Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlRoot("UShortParameter", Namespace = "", IsNullable = false)]
    public class UShortNameValueType : UShortValueType
    {

        private string nameField;


        [XmlAttribute]
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }
    }

    [Serializable]
    [XmlInclude(typeof(UShortNameValueType))]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class UShortValueType
    {

        private ushort valueField;


        [XmlAttribute]
        public ushort Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlRoot("BoolParameter", Namespace = "", IsNullable = false)]
    public class BoolNameValueType : BoolValueType
    {

        private string nameField;


        [XmlAttribute]
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }
    }

    [Serializable]
    [XmlInclude(typeof(BoolNameValueType))]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class BoolValueType
    {

        private bool valueField;


        [XmlAttribute]
        public bool Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlRoot("DateTimeParameter", Namespace = "", IsNullable = false)]
    public class DateTimeNameValueType : DateTimeValueType
    {

        private string nameField;


        [XmlAttribute]
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }
    }

    [Serializable]
    [XmlInclude(typeof(DateTimeNameValueType))]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class DateTimeValueType
    {

        private DateTime valueField;


        [XmlAttribute]
        public DateTime Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlRoot("ComplexParameter", Namespace = "", IsNullable = false)]
    public class ComplexNameValueType
    {

        private object valueField;


        private object schemaField;


        private string nameField;


        private string userControlNameField;

        public object Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }

        public object Schema
        {
            get
            {
                return this.schemaField;
            }
            set
            {
                this.schemaField = value;
            }
        }

        [XmlAttribute]
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        [XmlAttribute]
        public string UserControlName
        {
            get
            {
                return this.userControlNameField;
            }
            set
            {
                this.userControlNameField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class FirmwareDescription
    {

        private SignatureType signatureField;

        private ManufacturerValueType manufacturerIdField;

        private ModelValueType modelIdField;

        private GipsMajorMinorBuildRevisionValueType versionField;

        private GipsMajorMinorBuildRevisionValueType systemVersionField;

        private GipsMajorMinorBuildRevisionValueType applicationVersionField;

        private HwRevValueType[] supportedHwRevsField;

        private FirmwareDescriptionFiles filesField;

        [XmlElement(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
        public SignatureType Signature
        {
            get
            {
                return this.signatureField;
            }
            set
            {
                this.signatureField = value;
            }
        }

        public ManufacturerValueType ManufacturerId
        {
            get
            {
                return this.manufacturerIdField;
            }
            set
            {
                this.manufacturerIdField = value;
            }
        }

        public ModelValueType ModelId
        {
            get
            {
                return this.modelIdField;
            }
            set
            {
                this.modelIdField = value;
            }
        }

        public GipsMajorMinorBuildRevisionValueType Version
        {
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
            }
        }

        public GipsMajorMinorBuildRevisionValueType SystemVersion
        {
            get
            {
                return this.systemVersionField;
            }
            set
            {
                this.systemVersionField = value;
            }
        }

        public GipsMajorMinorBuildRevisionValueType ApplicationVersion
        {
            get
            {
                return this.applicationVersionField;
            }
            set
            {
                this.applicationVersionField = value;
            }
        }

        [XmlArrayItem("HwRev", IsNullable = false)]
        public HwRevValueType[] SupportedHwRevs
        {
            get
            {
                return this.supportedHwRevsField;
            }
            set
            {
                this.supportedHwRevsField = value;
            }
        }

        public FirmwareDescriptionFiles Files
        {
            get
            {
                return this.filesField;
            }
            set
            {
                this.filesField = value;
            }
        }

        private static XmlSerializerHelper<FirmwareDescription> xmlSerializerHelper =
            new XmlSerializerHelper<FirmwareDescription>(new XmlSchemaValidatorNet4(Resources.SelsatiaTypesSchema, Resources.xmldsig_core_schema, Resources.FirmwareDescriptionSchema));


        public static void Validate(string xmlDocument)
        {
            xmlSerializerHelper.Validate(xmlDocument);
        }


        public static FirmwareDescription ValidateAndCreate(string xmlDocument)
        {
            return xmlSerializerHelper.ValidateAndCreate(xmlDocument);
        }


        public static void Validate(XmlReader reader)
        {
            xmlSerializerHelper.Validate(reader);
        }


        public StringBuilder Serialize(Encoding encoding)
        {
            return xmlSerializerHelper.Serialize(this, encoding);
        }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class FirmwareDescriptionFiles
    {

        private FileTransferMetaDataBaseType[] fileField;

        private uint fragmentLengthMaxField;

        [XmlElement("File")]
        public FileTransferMetaDataBaseType[] File
        {
            get
            {
                return this.fileField;
            }
            set
            {
                this.fileField = value;
            }
        }

        [XmlAttribute(Form = System.Xml.Schema.XmlSchemaForm.Qualified)]
        public uint FragmentLengthMax
        {
            get
            {
                return this.fragmentLengthMaxField;
            }
            set
            {
                this.fragmentLengthMaxField = value;
            }
        }
    }
}
