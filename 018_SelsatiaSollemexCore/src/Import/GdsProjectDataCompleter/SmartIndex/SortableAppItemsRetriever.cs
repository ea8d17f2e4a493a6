/*
 * Finds, within a fixed set of import entries, the XML entries that are children of a location and
 * the association entries linked to it. Both lookups are lazy iterators, so the entry set is
 * scanned anew each time a result is enumerated. Each scan filters by entry kind and then tests
 * every entry against each allowed collection name.
 */
namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.SmartIndex
{
    using System.Collections.Generic;
    using System.Linq;
    using Contracts;
    using Contracts.Import;
    using Contracts.Buildings;
    using Interfaces.Import.GdsProjectDataCompleter.SmartIndex;
    using Universal.Types;

    class SortableAppItemsRetriever : ISortableAppItemsRetriever
    {
        private readonly IEnumerable<IEntry> allEntries;

        public SortableAppItemsRetriever(IEnumerable<IEntry> allEntries)
        {
            this.allEntries = allEntries;
        }

        public IEnumerable<IAssocEntry> GetAssociations(IEntry locationEntry, IEnumerable<QualifiedName> associationTypes)
        {
            var allAssocEntries = allEntries.OfType<IAssocEntry>();
            foreach (var associationEntry in allAssocEntries)
            {
                foreach (var associationType in associationTypes)
                {
                    if (IsAssociatedWithLocation(associationType, locationEntry, associationEntry))
                    {
                        // An association is yielded once for each listed type it matches, so a
                        // repeat can reach the caller; the sorted association factory returns null
                        // for a Uid it has already seen.
                        yield return associationEntry;
                    }
                }
            }
        }

        public IEnumerable<IXmlEntry> GetChildren(IEntry locationEntry)
        {
            var allXmlEntries = allEntries.OfType<IXmlEntry>();
            foreach (var xmlEntry in allXmlEntries)
            {
                foreach (var childType in SortableAppItemsCollection.ChildrenTypes)
                {
                    if (IsChildOfLocation(childType, locationEntry, xmlEntry))
                    {
                        // As with associations, an entry is yielded once for each child collection
                        // name it matches.
                        yield return xmlEntry;
                    }
                }
            }
        }

        private static bool IsChildOfLocation(QualifiedName nameOfChildCollection, IEntry location, IEntry child)
        {
            // A child belongs to the location when it sits in a matching collection and its parent
            // id equals the location's entity id. The collection test runs first and
            // short-circuits the id lookup.
            return child.CollectionMatches(nameOfChildCollection) && location.GetEntityId().Equals(child.GetParentId());
        }

        private static bool IsAssociatedWithLocation(QualifiedName associationCollectionName, IEntry location, IAssocEntry associationEntry)
        {
            // An association counts when it lies in the named collection and IsAssociatedWith
            // reports the location's entity id.
            return associationEntry.CollectionMatches(associationCollectionName) && associationEntry.IsAssociatedWith(location.GetEntityId());
        }
    }
}
