/*
 * Describes one entry in a channel-assignment list: its display text, sort order, settable object
 * id and separator flag.
 */
using Selsatia.Sollemex.Core.Contracts;
using System.ComponentModel;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.Functions
{
    public interface IChannelAssignmentViewModel : IViewModel, INotifyPropertyChanged
    {
        string DisplayName { get; }
        int SortIndex { get; }
        int ObjectId { get; set; }
        bool IsSeparator { get; }
    }
}
