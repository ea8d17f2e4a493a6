/*
 * Turns association entries into sorted entries whose smart index lives on one end of the
 * association, and keeps a second entry with the same Uid in step. Each factory remembers the Uids
 * it has built, so a given Uid yields a sorted entry on the first call and null after that. The
 * index getter and setter are closures over the entries, so reading or writing the SmartIndex goes
 * straight to the association ends.
 */
namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.SmartIndex
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Selsatia.Sollemex.Universal.Types;
    using Contracts.Commissioning;
    using Contracts.Import;
    using IEntry = Selsatia.Sollemex.Core.Contracts.Import.IEntry;
    using Interfaces.Import.GdsProjectDataCompleter.SmartIndex;
    using Universal;

    class SortedAssociationFactory : ISortedAssociationFactory
    {
        /// <summary>
        /// The enum value is converted to its string form once, so end categories can be compared
        /// as strings.
        /// </summary>
        static readonly string TypedElementType = TypeDescriptor.GetConverter(typeof(EntityType)).ConvertToString(EntityType.TypedElement);

        private readonly IEnumerable<IAssocEntry> associationEntries;
        private readonly IKeyFactory keyFactory;
        /// <summary>
        /// Keyed by association Uid; it holds every sorted entry this instance has built and is
        /// never cleared.
        /// </summary>
        private readonly IDictionary<string, ISortedEntry> internalList = new Dictionary<string, ISortedEntry>();

        public SortedAssociationFactory(IEnumerable<IEntry> allEntries, IKeyFactory keyFactory)
        {
            this.keyFactory = keyFactory;
            associationEntries = allEntries.OfType<IAssocEntry>();
        }

        public ISortedEntry Create(IAssocEntry associationEntry)
        {
            if (!internalList.ContainsKey(associationEntry.Uid))
            {
                // Another entry sharing the Uid, if there is one, is looked for among all
                // association entries given at construction; Except removes the entry itself from
                // that search.
                var otherAssociationEntry = associationEntries.Except(new[]{associationEntry}).FirstOrDefault(association => association.Uid == associationEntry.Uid);
                var sortedEntry = Create(associationEntry, otherAssociationEntry);
                internalList.Add(associationEntry.Uid, sortedEntry);
                return sortedEntry;
            }

            // A repeated Uid returns null, which SortedEntryFactory treats as nothing to yield.
            return null;
        }

        static SmartIndex CreateSmartIndexForLocation(IAssocEntry firstAssocEntry, IAssocEntry otherAssociationEntry = null)
        {
            // Reads come from the partner entry when one exists, otherwise from the first entry.
            // Writes go to the first entry and, if present, to the partner, so both copies receive
            // the same value.
            return new SmartIndex(() => GetLocation(otherAssociationEntry ?? firstAssocEntry), newSortIndexValue =>
            {
                SetToLocation(firstAssocEntry, newSortIndexValue);
                if (otherAssociationEntry != null)
                {
                    SetToLocation(otherAssociationEntry, newSortIndexValue);
                }
            });
        }

        static string GetLocation(IAssocEntry assocEntry)
        {
            // If the target end is not the typed-element end, its sort index is read; otherwise
            // the source end's sort index is read.
            return !IsLocationEnd(assocEntry.Target)
                ? assocEntry.Target.SortIndex
                : assocEntry.Source.SortIndex;
        }

        static bool IsLocationEnd(IAssocEndEntry associationEndXml)
        {
            return associationEndXml.Cat == TypedElementType;
        }

        static void SetToLocation(IAssocEntry association, string newSortIndexValue)
        {
            // The write checks the source end. When the source is the typed-element end the target
            // is updated; otherwise the source is.
            if (IsLocationEnd(association.Source))
            {
                association.Target.SortIndex = newSortIndexValue;
            }
            else
            {
                association.Source.SortIndex = newSortIndexValue;
            }
        }

        private ISortedEntry Create(IAssocEntry associationXml, IAssocEntry otherEnd)
        {
            // The name comes from the target end's Href, which is null when there is no target,
            // and the key is built from the association's file name.
            return new SortedEntry
            {
                Name = associationXml.Target?.Href,
                Key = keyFactory.Create(associationXml.FileName),
                SmartIndex = CreateSmartIndexForLocation(associationXml, otherEnd)
            };
        }
    }
}
