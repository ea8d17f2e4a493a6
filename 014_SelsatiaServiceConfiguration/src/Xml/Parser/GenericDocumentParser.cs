using System;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Service.Configuration.Xml.Entity;

namespace Selsatia.Service.Configuration.Xml.Parser
{
    /// <summary>
    /// Class GenericDocumentParser.
    /// </summary>
    public class GenericDocumentParser : DocumentParserBase, IDocumentParser
    {
        /// <summary>
        /// Parse description
        /// </summary>
        /// <param name="root">root description</param>
        /// <returns>Parse description</returns>
        public IDocument Parse(XElement root)
        {
            if (root == null)
            {
                // The string goes into the paramName slot of ArgumentNullException, not into the
                // message.
                throw new ArgumentNullException($"Root is null.");
            }

            // An XElement always has a name, so this check does not fail for a loaded element.
            if (root.Name == null)
            {
                throw new XmlDocumentModelException(
                    $"The document root name is null.");
            }

            return new SelsatiaXmlDocument(root);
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
            // Any root in the configuration namespace matches, whatever its name, so this parser
            // works as a fallback and belongs after the specific ones.
            return root.Name.Namespace.Equals(TargetNamespace);
        }
    }
}
