/*
 * Lists the channel view template view models offered as channel items.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel
{
    public interface IChannelItemsViewModel
    {
        IEnumerable<IChannelViewTemplateViewModel> Channels { get; }
    }
}
