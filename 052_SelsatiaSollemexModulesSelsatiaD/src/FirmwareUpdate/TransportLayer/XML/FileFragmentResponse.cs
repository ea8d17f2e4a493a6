namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer.XML
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.XML;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.Properties;

    /// <summary>
    /// Describes the response to a file fragment request.
    /// </summary>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class FileFragmentResponse
    {
        private static readonly XmlSerializerHelper<FileFragmentResponse> XmlSerializerHelper = new XmlSerializerHelper<FileFragmentResponse>(new XmlSchemaValidatorNet4(new[] { Resources.FileFragmentResponseSchema }));

        /// <summary>
        /// <para>Reports whether the file fragment could be transmitted successfully.</para>
        /// </summary>
        [XmlAttribute()]
        public FileFragmentResponseResult Result { get; set; }

        /// <summary>
        /// Validate xml document against schema.
        /// </summary>
        /// <param name="xmlDocument">xml document to validate.</param>
        public static void Validate(string xmlDocument)
        {
            XmlSerializerHelper.Validate(xmlDocument);
        }

        /// <summary>
        /// Validate xml document against schema and create the response it holds.
        /// </summary>
        /// <param name="xmlDocument">xml document to validate.</param>
        public static FileFragmentResponse ValidateAndCreate(string xmlDocument)
        {
            return XmlSerializerHelper.ValidateAndCreate(xmlDocument);
        }
    }
}
