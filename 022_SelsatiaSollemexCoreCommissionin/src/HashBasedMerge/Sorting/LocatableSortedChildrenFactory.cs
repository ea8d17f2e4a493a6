/*
 * Builds a snapshot of the sortable children under every location in a set of import entries. One
 * entity retriever is made from the entries. Create walks each location and gathers its function
 * children plus the far ends of its element, functional-location, setting and channel
 * associations. Each becomes an item with an id and a smart-index sort value, and the items are
 * keyed by location id.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using IEntry = Selsatia.Sollemex.Core.Contracts.Import.IEntry;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.Sorting
{
    internal class LocatableSortedChildrenFactory : CommissioningHashService.ILocatableSortedChildrenFactory
    {
        private readonly IEntityRetriever entityRetriever;

        /// <summary>
        /// Maps each association kind taken into account to the entity type of the end read from
        /// it.
        /// </summary>
        private IDictionary<QualifiedName, EntityType> relevantAssocsAndEntities = new Dictionary<QualifiedName, EntityType>
                                                                                   {
                                                                                       { QualifiedName.ElementRelation, EntityType.BusinessElement },
                                                                                       { QualifiedName.FunctionLocationRelation, EntityType.FunctionalLocation },
                                                                                       { QualifiedName.SettingRelation, EntityType.Settings },
                                                                                       { QualifiedName.ChannelRelation, EntityType.Channel },
                                                                                   };

        public LocatableSortedChildrenFactory(IEntityRetrieverFactory entityRetrieverFactory, IEnumerable<IEntry> entries)
        {
            entityRetriever = entityRetrieverFactory.CreateEntityRetriever(entries?.ToList());
        }

        public ILocationChildren Create()
        {
            var result = new LocationChildren();

            var locations = entityRetriever.GetTypedElements(TypedElementTypeEnum.Location);
            foreach (var location in locations)
            {
                // A duplicate location entity id would throw, because LocationChildren.Add uses
                // Dictionary.Add.
                result.Add(location.GetEntityId(), GetLocatableItems(location));
            }

            return result;
        }

        private IEnumerable<ISortableLocatableItem> GetLocatableItems(IEntry location)
        {
            var functions = entityRetriever.GetChildren<IXmlEntry>(location, QualifiedName.FunctionRelation);
            // Ends are deduplicated by Uid, so an entity reached through two relations appears
            // once; functions are not deduplicated.
            var assocEnds = GetRelevantAssocEnds(location).DistinctBy(end => end.Uid);

            // Functions come first, with their SmartIndex element text as sort value, then
            // association ends with their own sort index. The sequence is lazy and is rebuilt on
            // each enumeration.
            return functions.Select(child => new SortableItem(child.GetEntityId(), child.GetElementValue<string>("SmartIndex")))
                            .Concat(assocEnds.Select(end => new SortableItem(end.Uid, end.SortIndex)));
        }

        private IEnumerable<IAssocEndEntry> GetRelevantAssocEnds(IEntry location)
        {
            foreach (var relevantAssocsAndEntity in relevantAssocsAndEntities)
            {
                var endEntries = entityRetriever.GetAssociationsAssociatedWith(location, relevantAssocsAndEntity.Key).Select(assoc => assoc.GetEnd(relevantAssocsAndEntity.Value));
                foreach (var endEntry in endEntries)
                {
                    yield return endEntry;
                }
            }
        }

        /// <summary>
        /// The SmartIndex getter and setter share the captured smartIndex parameter, so a sort
        /// index written through SortIndex is kept only in this item.
        /// </summary>
        private class SortableItem : ISortableLocatableItem
        {
            public SortableItem(string id, string smartIndex)
            {
                ObjectId = id;
                SortIndex = new SmartIndex(() => smartIndex, arg => smartIndex = arg);
            }

            public string ObjectId { get; }

            public ISmartIndex SortIndex { get; }
        }
    }
}
