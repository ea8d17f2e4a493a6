using System.Xml.Linq;

namespace Selsatia.BaseSystem.Data.Document
{
    /// <summary>
    /// The class to content of a document
    /// </summary>
    public class DocumentContent : IDocumentContent
    {
        /// <summary>
        /// Both constructors and Update store text here, so an XML source is kept only as its
        /// serialized string and the XDocument is not retained.
        /// </summary>
        private string stringContent;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="stringContent">The content of the document as string</param>
        public DocumentContent(string stringContent)
        {
            this.stringContent = stringContent;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="xmlContent">The content of the document as XML</param>
        public DocumentContent(XDocument xmlContent)
        {
            // XDocument.ToString() indents the output and omits any XML declaration, so the stored
            // text differs from the original markup.
            this.stringContent = xmlContent.ToString();
        }

        /// <summary>
        /// Getter for string content
        /// </summary>
        public string StringContent { get
            {
                return this.stringContent;
            } }

        /// <summary>
        /// Update content
        /// </summary>
        /// <param name="data">The new content</param>
        public void Update(string data)
        {
            // The new text replaces the old content entirely, and no check rejects null.
            this.stringContent = data;
        }
    }
}
