/*
 * Turns sorted, incomplete entries into SmartIndex patch instructions, but only while the import
 * context reports a merge into the current project. An XML entry is queued for merge when the
 * merge-action list marks its key as a merge, and for update otherwise. An association entry first
 * has any conflicting existing association queued for deletion, then is queued for addition.
 * Entries of other file types are ignored.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.SmartIndex;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.SmartIndex {
    internal class MergeActionHandler : IMergeActionHandler
    {
        private readonly IImportContext context;
        private readonly Lazy<IAssocCleaner> assocCleaner;
        private readonly IPatchResultBag patchResultBag;
        private readonly Lazy<IMergeActionReadonlyList> mergeActions;

        public MergeActionHandler(IImportContext context, Lazy<IAssocCleaner> assocCleaner, IPatchResultBag patchResultBag, IRuntimeScope scope)
        {
            this.context = context;
            this.assocCleaner = assocCleaner;
            this.patchResultBag = patchResultBag;
            // The merge-action list is resolved from the scope on first use, so it is only needed
            // once an XML entry is handled.
            this.mergeActions = new Lazy<IMergeActionReadonlyList>(() => scope.Resolve<IMergeActionReadonlyList>());
        }

        public void Execute(IEnumerable<ISortedEntry> completedSortEntries)
        {
            // A missing context counts as not merging, so the call does nothing.
            if (!(context?.IsMergingIntoCurrentProject ?? false))
                return;
            AddMergeActions(completedSortEntries, patchResultBag.GetBag(PatchResultBagName.SmartIndex));
        }

        private void AddMergeActions(
            IEnumerable<ISortedEntry> incompleteEntriesBySmartIndexDescending, IPatchResult smartIndexResult)
        {
            foreach (ISortedEntry entry in incompleteEntriesBySmartIndexDescending)
            {
                switch (entry.Key.FileType)
                {
                    case "xml":
                        // A null merge action, or one whose IsMerge is not true, leads to an
                        // update instead of a merge.
                        bool isMergedFromNewDevice = mergeActions?.Value[entry.Key]?.IsMerge == true;

                        if (isMergedFromNewDevice)
                        {
                            smartIndexResult.AddEntitiesToMerge(entry.Key.FileName);
                            continue;
                        }

                        smartIndexResult.AddEntitiesToUpdate(entry.Key.FileName);
                        break;
                    case "assoc":
                        // Cleaning runs before the add, so the deletion of the old association and
                        // the addition of the new one land in the same bag.
                        assocCleaner?.Value?.Clean(entry);
                        smartIndexResult.AddAssocsToAdd(entry.Key.FileName);
                        break;
                }
            }
        }
    }
}
