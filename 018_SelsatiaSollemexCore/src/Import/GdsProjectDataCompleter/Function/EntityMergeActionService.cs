/*
 * Keeps an entry collection and a merge action list in step. Adding an entry records an add action
 * for the stored entry, and removing one drops its key from the action list. Enumeration yields
 * the collection's import entries.
 */
using System.Collections;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;
using IEntry = Selsatia.Sollemex.Core.Contracts.Import.IEntry;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function
{
    internal class EntityMergeActionService: IEntityRetrieverService
    {
        private readonly IEntries          entries;
        private readonly IMergeActionList  mergeActionList;
        public EntityMergeActionService(IEntries entries, IMergeActionList mergeActionList)
        {
            this.entries        = entries;
            this.mergeActionList = mergeActionList;
        }
        public void Add(IEntry item)
        {
            // The add action is recorded for the entry the collection returns, not for the item
            // passed in.
            var addedEntry = entries.Add(item);
            mergeActionList.AddAddAction(addedEntry);
        }

        public bool Remove(IEntry item)
        {
            // A null key means the collection removed nothing, so the action list is left
            // untouched and false is returned.
            var key = entries.Remove(item);
            if (key != null)
            {
                mergeActionList.RemoveKey(key);
                return true;
            }
            return false;
        }

        public IEnumerator<IEntry> GetEnumerator()
        {
            return entries.ImportEntries.GetEnumerator();
        }
    }
}
