using System;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Service.Configuration.Xml.Entity;

namespace Selsatia.Service.Configuration.Xml.Parser
{
    /// <summary>
    /// Class DeviceDocumentParser.
    /// </summary>
    public class DeviceDocumentParser : DocumentParserBase, IDocumentParser
    {
        /// <summary>
        /// Parse description
        /// </summary>
        /// <param name="root">root description</param>
        /// <returns>Parse description</returns>
        public IDocument Parse(XElement root)
        {
            // The root is not checked with CanParse before it is wrapped.
            return new DeviceDocument(root);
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
            // Only Device roots in the configuration namespace match.
            return root.Name == TargetNamespace + "Device";
        }
    }
}
