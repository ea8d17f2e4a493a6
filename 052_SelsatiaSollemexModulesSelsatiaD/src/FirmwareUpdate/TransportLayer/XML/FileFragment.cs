namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer.XML
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.XML;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.Properties;

    /// <summary>
    /// Describes a file fragment.
    /// </summary>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class FileFragment
    {
        private static readonly XmlSerializerHelper<FileFragment> XmlSerializerHelper = new XmlSerializerHelper<FileFragment>(new XmlSchemaValidatorNet4(new[] { Resources.FileFragmentSchema }));

        /// <summary>
        /// <para>Defines the complete file path of the file for which the fragment is defined.</para>
        /// </summary>
        [XmlAttribute()]
        public string RemoteFilePath { get; set; }

        /// <summary>
        /// <para>Defines the position of the fragment within the complete file.</para>
        /// </summary>
        [XmlAttribute()]
        public uint Offset { get; set; }

        /// <summary>
        /// <para>Size of the file fragment in bytes.</para>
        /// </summary>
        [XmlAttribute()]
        public uint Length { get; set; }

        /// <summary>
        /// <para>Contains the binary data of the file fragment.</para>
        /// </summary>
        [XmlText(DataType = "base64Binary")]
        public byte[] Value { get; set; }

        /// <summary>
        /// Validate xml document against schema.
        /// </summary>
        /// <param name="xmlDocument">xml document to validate.</param>
        public static void Validate(string xmlDocument)
        {
            XmlSerializerHelper.Validate(xmlDocument);
        }

        /// <summary>
        /// Validates and deserializes.
        /// </summary>
        /// <param name="xmlDocument">xml document to deserialize.</param>
        /// <returns>instance of the serializer requested type.</returns>
        public static FileFragment ValidateAndCreate(string xmlDocument)
        {
            return XmlSerializerHelper.ValidateAndCreate(xmlDocument);
        }

        #region Static Methods

        /// <summary>
        /// Validate xml document against schema.
        /// </summary>
        /// <param name="reader">xmlReader with xml document to validate.</param>
        public static void Validate(XmlReader reader)
        {
            XmlSerializerHelper.Validate(reader);
        }

        #endregion

        #region Methods

        /// <summary>
        /// <para>xml contract serializing function</para>
        /// <para>Schema file: FileFragment.xsd</para>
        /// </summary>
        /// <param name="encoding">Used text encoding</param>
        /// <returns>xml formatted data</returns>
        public StringBuilder Serialize(Encoding encoding)
        {
            return XmlSerializerHelper.Serialize(this, encoding);
        }

        #endregion
    }
}
