/*
 * Hands out successive order indices per location for ordered associations. The last index issued
 * for each location id is cached in an instance dictionary. The first request for an id yields the
 * start index, and each later request derives a new index from the cached one. ClearCache resets
 * every sequence, so the next request for any location starts again at the start index.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Core.Project.ProjectCreation.CreateAssociationOperations
{
    public abstract class CreateOrderedObjectToLocationAssociationOperationBase : CreateAssociationOperationBase
    {
        private readonly IDictionary<IIdObject, ISmartIndex> smartIndicesCache = new Dictionary<IIdObject, ISmartIndex>();
        protected static readonly QualifiedName[] LocationAsssoicationTypes = {RelationshipIds.LocationHasComponentId, RelationshipIds.LocationHasPhysicalDevice, RelationshipIds.LocationHasSubcomponentId, RelationshipIds.LocationHasTechnicalElementId};

        private const string StartIndex = "1";

        public virtual void ClearCache()
        {
            smartIndicesCache.Clear();
        }

        protected ISmartIndex FindLastSmartIndexInLocation(IIdObject id)
        {
            if (id != null)
            {
                if (smartIndicesCache.ContainsKey(id))
                {
                    // Derives the next index from the one last issued for this location, with no
                    // upper neighbour given.
                    var newIndex = SmartIndex.CreateNewIndex(smartIndicesCache[id], null);
                    // Each cached index is wrapped in a SmartIndex whose getter returns the
                    // computed value and whose setter discards writes, so the cached value cannot
                    // be changed through it.
                    smartIndicesCache[id] = new SmartIndex(() => newIndex, ignore => { });
                }
                else
                {
                    smartIndicesCache.Add(id, new SmartIndex(() => StartIndex, ignore => { }));
                }
            }

            // A null id returns null and leaves the cache unchanged.
            return id == null ? null : smartIndicesCache[id];
        }
    }
}
