/*
 * A tree item for a group of channels of one channel type URN, reporting how many items are used
 * against a maximum.
 */
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Universal.Items;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;

public interface IGroupingItemViewModel : IFunctionalItemViewModel, ITreeViewItem
{
    string ChannelTypeUrn { get; }

    int NumberOfUsedItems { get; }

    int MaxNumberOfItems { get; }
}
