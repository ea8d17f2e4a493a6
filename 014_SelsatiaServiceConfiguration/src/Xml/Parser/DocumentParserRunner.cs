using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Selsatia.Service.Configuration.Xml.Parser
{
    /// <summary>
    /// Class DocumentParserRunner.
    /// </summary>
    public class DocumentParserRunner : IDocumentParser
    {
        private readonly IEnumerable<IDocumentParser> parsers;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentParserRunner"/> class.
        /// </summary>
        /// <param name="parsers">parsers description</param>
        public DocumentParserRunner(params IDocumentParser[] parsers)
        {
            // The sequence is stored and enumerated again on every call; a null sequence throws
            // only on the first parse.
            this.parsers = parsers;
        }

        /// <summary>
        /// Parse description
        /// </summary>
        /// <param name="root">root description</param>
        /// <returns>Parse description</returns>
        public IDocument Parse(XElement root)
        {
            var receivedParser = CanParseAnyParser(root);
            if (receivedParser == null)
            {
                // The whole root element is written into the message, so large documents make long
                // messages.
                throw new DocumentParserException(
                    $"No parser found for {root}!");
            }

            return receivedParser.Parse(root);
        }

        /// <summary>
        /// Parse description
        /// </summary>
        /// <param name="content">content description</param>
        /// <returns>Parse description</returns>
        public IDocument Parse(string content)
        {
            // A null or malformed string throws from XElement.Parse before any parser is chosen.
            XElement xml = XElement.Parse(content);

            return this.Parse(xml);
        }

        /// <summary>
        /// CanParse description
        /// </summary>
        /// <param name="root">root description</param>
        /// <returns>CanParse description</returns>
        public bool CanParse(XElement root)
        {
            return parsers.Any(p => p.CanParse(root));
        }

        /// <summary>
        /// CanParseAnyParser description
        /// </summary>
        /// <param name="root">root description</param>
        /// <returns>CanParseAnyParser description</returns>
        private IDocumentParser CanParseAnyParser(XElement root)
        {
            // The first matching parser in the order given wins. A catch-all such as
            // GenericDocumentParser must therefore come last, or it would hide the specific
            // parsers.
            return parsers.FirstOrDefault(p => p.CanParse(root));
        }
    }
}
