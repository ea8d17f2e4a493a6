/*
 * Presents the entity merge action service as an IList<IEntry>, so code that expects a list can
 * add, remove and enumerate entries while the service records the matching merge actions. One such
 * caller is EntityRetrieverFactory.CreateEntityRetriever. Add, Remove and enumeration forward to
 * the service.
 */
using System.Collections;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;
using IEntry = Selsatia.Sollemex.Core.Contracts.Import.IEntry;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function
{
    internal class EntityMergeActionServiceToListAdapter : IList<IEntry>
    {
        private readonly IEntityRetrieverService service;

        public EntityMergeActionServiceToListAdapter(IEntityRetrieverService service)
        {
            this.service = service;
        }

        public int                Count      { get; }
        public bool               IsReadOnly { get; }
        /// <summary>
        /// Enumeration goes straight to the service, so it reflects entries added or removed
        /// through this adapter.
        /// </summary>
        public IEnumerator<IEntry> GetEnumerator() => service.GetEnumerator();
        IEnumerator IEnumerable.  GetEnumerator() => GetEnumerator();

        public void Add(IEntry item)
        {
            // Routing the add through the service, instead of storing the entry here, is what
            // makes an add also produce a merge action.
            service.Add(item);
        }

        public bool Remove(IEntry item)
        {
            // Returns false when the service found no key for the item, so nothing was removed and
            // no action changed.
            return service.Remove(item);
        }

        public void Clear()
        {
            throw new System.NotImplementedException();
        }

        public bool Contains(IEntry item)
        {
            throw new System.NotImplementedException();
        }

        public void CopyTo(IEntry[] array, int arrayIndex)
        {
            throw new System.NotImplementedException();
        }

        public int IndexOf(IEntry item)
        {
            throw new System.NotImplementedException();
        }

        public void Insert(int index, IEntry item)
        {
            throw new System.NotImplementedException();
        }

        public void RemoveAt(int index)
        {
            throw new System.NotImplementedException();
        }

        public IEntry this[int index]
        {
            get { throw new System.NotImplementedException(); }
            set { throw new System.NotImplementedException(); }
        }
    }
}
