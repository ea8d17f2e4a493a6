using System;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Service.Configuration.Xml.Entity;

namespace Selsatia.Service.Configuration.Xml.Parser
{
    /// <summary>
    /// Class ChangeLogDocumentParser.
    /// </summary>
    public class ChangeLogDocumentParser : DocumentParserBase, IDocumentParser
    {
        /// <summary>
        /// Parse description
        /// </summary>
        /// <param name="root">root description</param>
        /// <returns>Parse description</returns>
        public IDocument Parse(XElement root)
        {
            // The root is not checked with CanParse, so any element is accepted; the base document
            // still needs the five common elements.
            return new ChangeLogKeyedDocument(root);
        }

        /// <summary>
        /// Load description
        /// </summary>
        /// <param name="reader">reader description</param>
        /// <returns>Load description</returns>
        public IDocument Load(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            return this.Parse(XElement.Load(reader));
        }

        /// <summary>
        /// Parse description
        /// </summary>
        /// <param name="content">content description</param>
        /// <returns>Parse description</returns>
        public IDocument Parse(string content)
        {
            string input = content;

            if (input == null)
            {
                // Only null is rejected here; empty or malformed text throws from XElement.Parse
                // instead.
                throw new ArgumentException("Content must be of type string in this factory.");
            }

            var element = XElement.Parse(input);

            return this.Parse(element);
        }

        /// <summary>
        /// CanParse description
        /// </summary>
        /// <param name="root">root description</param>
        /// <returns>CanParse description</returns>
        public bool CanParse(XElement root)
        {
            // Both a Change root and a Keyed child are needed, so Change documents without Keyed
            // are left to another parser.
            return root.Name == TargetNamespace + "Change" && root.Element(TargetNamespace + "Keyed") != null;
        }
    }
}
