using System.Xml.Linq;
using Selsatia.BaseSystem.Atom;
using Selsatia.BaseSystem.Atom.Parser;
using Selsatia.Service.Configuration.Xml.Parser;

namespace Selsatia.Service.Configuration.Xml.Atom
{
    /// <summary>
    /// An Atom feed of batch entries; its batchhistory element gives the change log key (key
    /// attribute) and parameter (text).
    /// </summary>
    public class AtomBatchFeed : AtomFeed, IAtomBatchFeed
    {
        public AtomBatchFeed(XElement feedDocument, IAtomFeedParser atomFeedParser) : base(feedDocument, atomFeedParser)
        {
        }

        public string ChangeLogKey => (string)BatchHistory?.Attribute("key");

        public string ChangeLogParameter => BatchHistory?.Value;

        private XElement BatchHistory => Document.Element(AtomBatchEntryHelper.ConfigurationXmlNamespace + "batchhistory");
    }
}
