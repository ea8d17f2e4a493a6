namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.XML
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using System.Xml.Schema;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer.XML;

    /// <summary>
    /// Keeps the schema texts and rebuilds a fresh schema set on every call, so schemas are parsed
    /// again for each document validated.
    /// </summary>
    public class XmlSchemaValidatorNet4 : IXmlSchemaValidator
    {

        private readonly IEnumerable<string> xsdContents;
        /// <summary>
        /// Holds the last validation error between the handler and the throw; shared instance
        /// state, so concurrent calls on one validator can see each other's errors.
        /// </summary>
        private XmlSchemaException xmlSchemaException;

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlSchemaValidatorNet4"/> class.
        /// </summary>
        /// <param name="XsdContents">The XSD contents.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public XmlSchemaValidatorNet4(params string[] XsdContents)
        {
            if (XsdContents == null)
            {
                throw new ArgumentNullException("XsdContent");
            }

            xsdContents = XsdContents;
        }


        /// <summary>
        /// Validates the specified XML document.
        /// </summary>
        /// <param name="XmlDocument">The XML document.</param>
        public void Validate(string XmlDocument)
        {
            XmlSchemaSet schemaSet = new XmlSchemaSet();
            XmlReaderSettings settings = new XmlReaderSettings();
            SetupValidationSettings(schemaSet, settings, false);

            using (StringReader stringReader = new StringReader(XmlDocument))
            {
                // The reader is created lazily inside the helper so the using there disposes it
                // while the string reader is still open.
                Validate(() => XmlReader.Create(stringReader, settings));
            }

            // The handler records errors instead of throwing, so reading finishes first and only
            // the last recorded error is thrown.
            if (xmlSchemaException != null)
            {
                throw xmlSchemaException;
            }
        }


        public void Validate(XmlReader xmlDocument)
        {
            XmlSchemaSet schemaSet = new XmlSchemaSet();
            XmlReaderSettings settings = new XmlReaderSettings();
            SetupValidationSettings(schemaSet, settings, true);
            // Wrapping the caller's reader applies schema validation on top of it; the caller's
            // reader is not disposed by this wrapper's settings.
            Validate(() => XmlReader.Create(xmlDocument, settings));
            if (xmlSchemaException != null)
            {
                throw xmlSchemaException;
            }
        }

        /// <summary>
        /// Validates the specified create reader.
        /// </summary>
        /// <param name="createReader">The create reader.</param>
        private void Validate(Func<XmlReader> createReader)
        {
            using (XmlReader reader = createReader.Invoke())
            {
                // Validation happens only as nodes are read, so the whole document must be
                // consumed for every error to be reported.
                while (reader.Read())
                {
                    // parse all
                }
            }
        }

        /// <summary>
        /// Setups the validation settings.
        /// </summary>
        /// <param name="schemaSet">The schema set.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="useReader">if set to <c>true</c> [use reader].</param>
        private void SetupValidationSettings(XmlSchemaSet schemaSet, XmlReaderSettings settings, bool useReader)
        {
            // Cleared first so an error from an earlier document is never thrown for this one.
            xmlSchemaException = null;
            // Validation stays off while the schema texts themselves are read with these same
            // settings; switching it on earlier would validate the schemas against an empty set.
            settings.ValidationType = ValidationType.None;
            if (useReader)
            {
                SetupReaderValidationSettings(schemaSet, settings);
            }
            else
            {
                // Both branches load schemas from in-memory strings; the string overload of
                // XmlReader.Create would treat each schema text as a URI.
                SetupReaderValidationSettings(schemaSet, settings);
            }

            settings.ValidationType = ValidationType.Schema;
            settings.Schemas = schemaSet;
            settings.ValidationEventHandler += ValidationHandler;
        }

        /// <summary>
        /// Setups the string validation settings.
        /// </summary>
        /// <param name="schemaSet">The schema set.</param>
        /// <param name="settings">The settings.</param>
        private void SetupStringValidationSettings(XmlSchemaSet schemaSet, XmlReaderSettings settings)
        {
            settings.ValidationFlags = XmlSchemaValidationFlags.None;
            foreach (string xsdContent in xsdContents)
            {
                using (XmlReader reader = XmlReader.Create(xsdContent, settings))
                {
                    schemaSet.Add(null, reader);
                }
            }
        }

        /// <summary>
        /// Setups the reader validation settings.
        /// </summary>
        /// <param name="schemaSet">The schema set.</param>
        /// <param name="settings">The settings.</param>
        private void SetupReaderValidationSettings(XmlSchemaSet schemaSet, XmlReaderSettings settings)
        {
            settings.DtdProcessing = DtdProcessing.Parse;
            // No resolver, so imports or includes inside a schema are not fetched from disk or
            // network; each schema must be supplied in the list.
            settings.XmlResolver = null;
            foreach (string xsdContent in xsdContents)
            {
                using (StringReader streamReader = new StringReader(xsdContent))
                {
                    using (XmlReader reader = XmlReader.Create(streamReader, settings))
                    {
                        // A null namespace takes the target namespace from the schema itself.
                        schemaSet.Add(null, reader);
                    }
                }
            }
        }

        /// <summary>
        /// Validations the handler.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ValidationEventArgs"/> instance containing the event data.</param>
        private void ValidationHandler(object sender, ValidationEventArgs e)
        {
            xmlSchemaException = e.Exception;
        }
    }
}
