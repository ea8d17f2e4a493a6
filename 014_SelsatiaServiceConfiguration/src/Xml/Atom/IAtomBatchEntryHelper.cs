/*
 * Reads the batch URL, operation and undoable flag from an entry's XElement. It also inherits the
 * general Atom entry helper members.
 */
using System;
using System.Xml.Linq;
using Selsatia.BaseSystem.Atom.Parser;
using Selsatia.Service.Configuration.EntityContainer.Batch;

namespace Selsatia.Service.Configuration.Xml.Atom
{
    public interface IAtomBatchEntryHelper : IAtomEntryHelper
    {
        Uri GetUrl(XElement entryDocument);

        BatchOperation GetOperation(XElement entryDocument);

        bool GetUndoable(XElement document);
    }
}
