/*
 * Wraps one Atom entry element and fetches its content and category through an entry helper. Each
 * result is cached in a private field after the first lookup that returns a non-null value. The
 * constructor rejects a null element. The getters and ReadContentAsString all read whatever
 * Document holds at the moment they first succeed.
 */
using System.Xml.Linq;
using Selsatia.BaseSystem.Atom.Parser;

namespace Selsatia.BaseSystem.Atom
{
    public class Atom10Entry : IAtomEntry
	{
        private string contentsChildrenData;
        private string category;

        private XElement contentsChildrenElement;

		/// <summary>
		/// Each entry creates its own helper instance.
		/// </summary>
		private IAtomEntryHelper helper = new AtomEntryHelper();

        public Atom10Entry(XElement entry)
        {
            if (entry == null)
                throw new System.ArgumentNullException("entry");

            Document = entry;
        }

        /// <summary>
        /// Gets or sets the entry document.
        /// </summary>
        /// <value>The entry document.</value>
        public XElement Document { get; set; }

        public XElement Content
        {
            get 
            {
                // A null result from the helper is not cached, so an entry with no child element
                // under content is searched again on every read.
                if (contentsChildrenElement == null)
                    contentsChildrenElement = helper.GetContentsElement(Document);

                return contentsChildrenElement; 
            }
        }

        public string Category
        {
            get
            {
                if (category == null)
                    category = helper.GetCategory(Document);

                return category; 
            }
        }

        /// <summary>
        /// Reads the content as string.
        /// </summary>
        public string ReadContentAsString()
        {
            if (contentsChildrenData == null) 
                contentsChildrenData = helper.GetContent(Document);
            
            return contentsChildrenData;
        }
	}
}
