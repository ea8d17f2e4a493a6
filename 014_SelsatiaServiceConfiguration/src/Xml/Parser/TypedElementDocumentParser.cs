using System;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Service.Configuration.Xml.Entity;

namespace Selsatia.Service.Configuration.Xml.Parser
{
    /// <summary>
    /// Class TypedElementDocumentParser.
    /// </summary>
    public class TypedElementDocumentParser : DocumentParserBase, IDocumentParser
    {
        /// <summary>
        /// Parse description
        /// </summary>
        /// <param name="root">root description</param>
        /// <returns>Parse description</returns>
        public IDocument Parse(XElement root)
        {
            // Parse does not call CanParse first, so a non-matching root is accepted if it has the
            // common elements.
            return new TypedElementDocument(root);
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
                // Only null is rejected here; malformed XML throws from XElement.Parse.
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
            // Only the exact name in the configuration namespace matches; the same local name in
            // another namespace does not.
            return root.Name == TargetNamespace + "TypedElement";
        }
    }
}
