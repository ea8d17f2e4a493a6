using System.Collections.Generic;
using System.Xml.Linq;
using Selsatia.BaseSystem.Atom.Parser;

namespace Selsatia.BaseSystem.Atom
{
	public class AtomFeed : IAtomFeed
	{
	    /// <summary>
	    /// Filled on first access. Setting Document afterwards does not reset it.
	    /// </summary>
	    private IEnumerable<IAtomEntry> entries;

		/// <summary>
        /// Initializes a new instance of the <see cref="AtomFeed"/> class.
        /// </summary>
        public AtomFeed(XElement feedDocument, IAtomFeedParser atomFeedParser)
		{
            AtomFeedParser = atomFeedParser;
            Document = feedDocument;
        }

        /// <summary>
        /// Gets or sets the feed document.
        /// </summary>
        /// <value>The feed document.</value>
        public XElement Document { get; set; }

        /// <summary>
        /// Gets all the entries in the feed.
        /// </summary>
        public IEnumerable<IAtomEntry> Entries
	    {
            get
            {
                // The sequence is stored as returned. If the parser yields lazily, as
                // AtomFeedParser does, each enumeration parses again and creates new entry
                // objects.
                if (entries == null)
                    entries = AtomFeedParser.GetEntries(Document);

                return entries;
            }
	    }

        /// <summary>
        /// Gets the feed level tags handler.
        /// </summary>
        public IAtomFeedParser AtomFeedParser { get; private set; }
	}
}
