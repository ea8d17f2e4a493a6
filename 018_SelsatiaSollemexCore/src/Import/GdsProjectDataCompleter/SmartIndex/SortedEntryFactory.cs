/*
 * Wraps a mixed sequence of import entries in sorted entries, lazily, one per XML entry and at
 * most one per association Uid. XML entries read and write their own SmartIndex element.
 * Associations are handed to an association factory built from the same sequence, so partner
 * lookups only see entries in that sequence.
 */
namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.SmartIndex
{
    using System.Collections.Generic;
    using log4net;
    using Contracts;
    using Contracts.Import;
    using IEntry = Selsatia.Sollemex.Core.Contracts.Import.IEntry;
    using Contracts.Commissioning;
    using Interfaces.Import.GdsProjectDataCompleter.SmartIndex;
    using Universal;
    using Universal.Logging;

    class SortedEntryFactory : ISortedEntryFactory
    {
        static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SortedEntryFactory));
        private readonly System.Func<IEnumerable<IEntry>, ISortedAssociationFactory> createSortedAssociationFactory;

        public SortedEntryFactory(System.Func<IEnumerable<IEntry>, ISortedAssociationFactory> createSortedAssociationFactory)
        {
            this.createSortedAssociationFactory = createSortedAssociationFactory;
        }

        public IEnumerable<ISortedEntry> CreateSortedEntries(IEnumerable<IEntry> visibleAppItems)
        {
            // A fresh association factory for each call means Uid de-duplication applies only
            // within this one sequence.
            var sortedAssociationFactory = createSortedAssociationFactory?.Invoke(visibleAppItems);
            foreach (var appItem in visibleAppItems)
            {
                // Entries of any other kind fall through both checks and are skipped.
                if (appItem is IXmlEntry xmlEntry)
                {
                    var sortedEntry = Create(xmlEntry);
                    Log.Debug(sortedEntry);
                    yield return sortedEntry;
                }
                else if (appItem is IAssocEntry associationEntry)
                {
                    var sortedEntry = sortedAssociationFactory?.Create(associationEntry);
                    // Null means the factory already produced an entry for this Uid, or that no
                    // factory exists.
                    if (sortedEntry != null)
                    {
                        Log.Debug(sortedEntry);
                        yield return sortedEntry;
                    }
                }
            }
        }

        private ISortedEntry Create(IXmlEntry xmlEntry)
        {
            // Index reads and writes act directly on the XML entry's SmartIndex element, so
            // assignments made by the completer change the entry itself.
            return new SortedEntry
            {
                Key = xmlEntry.Key,
                Name = (string) xmlEntry.GetNode("EntityName"),
                SmartIndex = new SmartIndex(
                    () => (string) xmlEntry.GetNode("SmartIndex"),
                    newSmartIndexValue => xmlEntry.SetElementValue("SmartIndex", newSmartIndexValue))
            };
        }
    }
}
