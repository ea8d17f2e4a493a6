namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
    using System;
    using System.IO;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer.XML;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.XML;

    /// <summary>
    /// Helper class to work with XML serializer and validate the document against schema.
    /// </summary>
    /// <typeparam name="TSerializingClass">Type of the object to serialize.</typeparam>
    public class XmlSerializerHelper<TSerializingClass> where TSerializingClass : class
    {

        /// <summary>
        /// Shared by every call on this helper, so validation state lives in the validator, not
        /// here.
        /// </summary>
        private readonly IXmlSchemaValidator xmlSchemaValidator;


        private readonly XmlSerializer xmlSerializer;

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlSerializerHelper{TSerializingClass}"/> class.
        /// </summary>
        /// <param name="xsdSchemasDocuments">The XSD schemas to use for validation.</param>
        public XmlSerializerHelper(params string[] xsdSchemasDocuments)
            : this(new XmlSchemaValidatorNet4(xsdSchemasDocuments))
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="XmlSerializerHelper{TSerializingClass}" /> class.
        /// </summary>
        /// <param name="xmlSchemaValidator">The XML schema validator.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public XmlSerializerHelper(IXmlSchemaValidator xmlSchemaValidator)
        {
            if (xmlSchemaValidator == null)
            {
                throw new ArgumentNullException("xmlSchemaValidator");
            }

            this.xmlSchemaValidator = xmlSchemaValidator;
            // Built once per helper because constructing an XmlSerializer generates serialization
            // code for the type; reuse avoids repeating that cost.
            xmlSerializer = new XmlSerializer(typeof(TSerializingClass));
        }


        /// <summary>
        /// Validates the specified XML document.
        /// </summary>
        /// <param name="XmlDocument">The XML document.</param>
        public void Validate(string XmlDocument)
        {
            xmlSchemaValidator.Validate(XmlDocument);
        }


        /// <summary>
        /// Validates the and create the specified XML document.
        /// </summary>
        /// <param name="xmlDocument">The XML document.</param>
        /// <returns>
        ///   An object of the type given in constructor.
        /// </returns>
        public TSerializingClass ValidateAndCreate(string xmlDocument)
        {
            // Validation runs first, so a document that fails the schemas throws before any object
            // is built.
            Validate(xmlDocument);
            using (StringReader reader = new StringReader(xmlDocument))
            {
                // The as cast yields null rather than throwing if the root deserializes to another
                // type.
                return xmlSerializer.Deserialize(reader) as TSerializingClass;
            }
        }


        /// <summary>
        /// Validates using the specified reader.
        /// </summary>
        /// <param name="Reader">The reader.</param>
        public void Validate(XmlReader Reader)
        {
            xmlSchemaValidator.Validate(Reader);
        }


        /// <summary>
        /// Serializes the specified object.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="encoding">The encoding.</param>
        /// <returns>A string builder.</returns>
        public StringBuilder Serialize(TSerializingClass obj, Encoding encoding)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (XmlTextWriter textWriter = new XmlTextWriter(memoryStream, encoding))
                {
                    xmlSerializer.Serialize(textWriter, obj);
                    // Skips the first three bytes of the buffer, which assumes the writer emitted
                    // a three-byte preamble; with UTF-8 that is the byte order mark. GetBuffer may
                    // be longer than the data, so Length bounds the copy, e.g. a 120-byte stream
                    // yields 117 bytes decoded.
                    return new StringBuilder(encoding.GetString(memoryStream.GetBuffer(), 3, Convert.ToInt32(memoryStream.Length) - 3));
                }
            }
        }
    }
}
