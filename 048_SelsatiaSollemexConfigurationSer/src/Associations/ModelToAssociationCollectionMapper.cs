/*
 * Indexes association links by entity id so that the links touching an entity can be found and
 * dropped. Each link is stored twice, once under each end's Id, together with the collection that
 * holds it.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
using System.Linq;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Associations
{
    using System;

    public class ModelToAssociationCollectionMapper : List<Tuple<string, IAssociationLink, IAssociationModelCollection>>, IModelToAssociationCollectionMapper
    {
        public void Add(IAssociationLink link, IAssociationModelCollection collection)
        {
            Add(new Tuple<string, IAssociationLink, IAssociationModelCollection>(link.TargetId1.Id, link, collection));
            Add(new Tuple<string, IAssociationLink, IAssociationModelCollection>(link.TargetId2.Id, link, collection));
        }

        public void RemoveByEntityId(string entityId)
        {
            // ToList takes a snapshot of the matches; removing from the list while enumerating the
            // lazy Where would throw InvalidOperationException.
            var itemsToRemove = GetCollection(entityId).ToList();

            foreach (var tuple in itemsToRemove)
            {
                // Only entries keyed by entityId are removed here; the entry stored under the
                // link's other end stays in the list.
                tuple.Item3.Remove(tuple.Item2);
                Remove(tuple);
            }
        }

        public void RemoveByAssociationLink(IAssociationLink link)
        {
            // Matches by reference, so both entries of the link are dropped, but the holding
            // collection keeps the link.
            var itemsToRemove = this.Where(item => item.Item2 == link).ToList();

            foreach (var tuple in itemsToRemove)
            {
                Remove(tuple);
            }
        }

        public void Reset()
        {
            foreach (var tuple in this)
            {
                // A collection shared by several entries is cleared once per entry.
                tuple.Item3.Clear();
            }

            this.Clear();
        }

        public IEnumerable<Tuple<string, IAssociationLink, IAssociationModelCollection>> GetCollection(string id)
        {
            return this.Where(i => i.Item1 == id);
        }
    }
}
