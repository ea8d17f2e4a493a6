using System;
using System.Xml.Linq;
using Selsatia.BaseSystem.Atom;
using Selsatia.Service.Configuration.EntityContainer.Batch;
using Selsatia.Service.Configuration.Xml.Parser;

namespace Selsatia.Service.Configuration.Xml.Atom
{
    /// <summary>
    /// An Atom entry of a batch: its batch element gives the URL, the operation and whether it
    /// can be undone.
    /// </summary>
    public class AtomBatchEntry : Atom10Entry, IAtomBatchEntry
    {
        private readonly IAtomBatchEntryHelper batchHelper = new AtomBatchEntryHelper();

        public AtomBatchEntry(XElement entry) : base(entry)
        {
        }

        public Uri Url => batchHelper.GetUrl(Document);

        public BatchOperation Operation => batchHelper.GetOperation(Document);

        public bool Undoable => batchHelper.GetUndoable(Document);
    }
}
