/*
 * Searches the item tree depth-first for the entry whose model id equals the target id, descending
 * into location entries' children. A visible match is returned as is. A hidden match is replaced
 * by the last visible item seen before it in traversal order, or null if there is none. Null is
 * also returned when the target id is null or nothing matches.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Ui.ChannelviewSelection
{
    public class VisibleScrollTargetFinder : IVisibleScrollTargetFinder
    {
        public IChannelviewSelectionItemViewModel FindCorrespondingView(IEnumerable<IChannelviewSelectionItemViewModel> searchCollection, IIdObject targetTargetId)
        {
            IChannelviewSelectionItemViewModel fallBack = null;
            // The items are copied to an array before the search, and fallBack is passed by
            // reference so the last visible item carries across recursion levels.
            return FindInternal(searchCollection.ToArray(), targetTargetId, ref fallBack);
        }

        private IChannelviewSelectionItemViewModel FindInternal(IEnumerable<IChannelviewSelectionItemViewModel> searchCollection, IIdObject targetTargetId, ref IChannelviewSelectionItemViewModel fallBack)
        {
            foreach (var item in searchCollection)
            {
                if (item.IsVisible)
                {
                    // For example, with A visible, B hidden and the hidden target C in that order,
                    // fallBack ends as A and A is returned.
                    fallBack = item;
                }

                if (item is IChannelviewSelectionSelectableBase itemAsSelectableBase && targetTargetId is not null && targetTargetId.Equals(itemAsSelectableBase.Model?.Id))
                {
                    return item.IsVisible ? item : fallBack;
                }

                if (item is IChannelviewSelectionLocationViewModel itemAsLocationViewModel && targetTargetId is not null)
                {
                    if (targetTargetId.Equals(itemAsLocationViewModel.Model?.Id))
                    {
                        return item.IsVisible ? item : fallBack;
                    }

                    // Children are searched even when the location itself is hidden, and a null
                    // result lets the loop continue with the next sibling.
                    var foundNextLevel = FindInternal(itemAsLocationViewModel.Items, targetTargetId, ref fallBack);
                    if (foundNextLevel is not null)
                    {
                        return foundNextLevel;
                    }
                }
            }

            return null;
        }
    }
}
