/*
 * Describes an Atom entry that also names a target URL, the batch operation to apply, and whether
 * the entry is undoable.
 */
using System;
using Selsatia.BaseSystem.Atom;
using Selsatia.Service.Configuration.EntityContainer.Batch;

namespace Selsatia.Service.Configuration.Xml.Atom
{
    public interface IAtomBatchEntry : IAtomEntry
    {
        Uri Url { get; }

        BatchOperation Operation { get; }

        bool Undoable { get; }
    }
}
