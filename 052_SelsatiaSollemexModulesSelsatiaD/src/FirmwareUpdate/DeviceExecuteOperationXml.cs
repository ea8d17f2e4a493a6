using System.Xml.Serialization;
using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.XML;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Properties;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
    using Resources = Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class DeviceExecuteOperationXml
    {
        private DeviceExecuteOperationXmlCode codeField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public DeviceExecuteOperationXmlCode Code
        {
            get { return this.codeField; }
            set { this.codeField = value; }
        }

        private static readonly XmlSerializerHelper<DeviceExecuteOperationXml> XmlSerializerHelper =
            new XmlSerializerHelper<DeviceExecuteOperationXml>(new XmlSchemaValidatorNet4(Resources.DeviceExecuteOperationXmlSchema));

        /// <summary>
        /// Validates xml against the schema description from <see cref="Resources.DeviceExecuteOperationXmlSchema"/>
        /// </summary>
        /// <param name="xmlDocument"></param>
        /// <exception cref="XmlSchemaValidatorException"></exception>
        public static void Validate(string xmlDocument)
        {
            XmlSerializerHelper.Validate(xmlDocument);
        }

        /// <summary>
        /// Validates xml against the schema description from <see cref="Resources.DeviceExecuteOperationXmlSchema"/> and returns instance
        /// </summary>
        /// <param name="xmlDocument"></param>
        /// <returns>Instance of DeviceExecuteOperationXml</returns>
        public static DeviceExecuteOperationXml ValidateAndCreate(string xmlDocument)
        {
            return XmlSerializerHelper.ValidateAndCreate(xmlDocument);
        }

        /// <summary>
        /// Validates xml against the schema description from <see cref="Resources.DeviceExecuteOperationXmlSchema"/> using XmlReader
        /// </summary>
        /// <param name="reader"></param>
        /// <exception cref="XmlSchemaValidatorException"></exception>
        public static void Validate(System.Xml.XmlReader reader)
        {
            XmlSerializerHelper.Validate(reader);
        }

        public System.Text.StringBuilder Serialize(System.Text.Encoding encoding)
        {
            return XmlSerializerHelper.Serialize(this, encoding);
        }
    }
}
