/*
 * Reads the Atom-namespaced content and category elements directly under an entry element,
 * returning null or an empty string when the input or the element is missing. GetContent returns
 * the first node inside content serialized as markup, while GetContentsElement returns the first
 * child element, so the two can differ when content begins with text.
 */
using System.Linq;
using System.Xml.Linq;

namespace Selsatia.BaseSystem.Atom.Parser
{
    public class AtomEntryHelper: IAtomEntryHelper
    {
        private static readonly XNamespace AtomNamespace = "http://www.w3.org/2005/Atom";

        public string GetContent(XElement entryDocument)
        {
            string content = null;

            if (entryDocument != null)
            {
                var contents = entryDocument.Element(AtomNamespace + "content");

                // An element written as <content/> is IsEmpty and yields null; <content></content>
                // has no FirstNode and also yields null.
                if (contents != null && !contents.IsEmpty && (contents.FirstNode != null))
                {
                    content = contents.FirstNode.ToString();
                }
            }

            return content;
        }

        public string GetCategory(XElement entryDocument)
        {
            string category = string.Empty;

            if (entryDocument != null)
            {
                var categoryElement = entryDocument.Element(AtomNamespace + "category");

                if (categoryElement != null)
                {
                    // Only the first matching category element is read, and only its term
                    // attribute.
                    category = categoryElement.Attribute("term").Value;
                }
            }

            return category;
        }

        public XElement GetContentsElement(XElement document)
        {
            if(document != null)
            {
                var contentsElement = document.Element(AtomNamespace + "content");

                if (contentsElement != null)
                {
                    return contentsElement.Elements().FirstOrDefault();
                }
            }

            return null;
        }
    }
}
