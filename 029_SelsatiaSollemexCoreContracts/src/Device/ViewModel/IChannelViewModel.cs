/*
 * View model over a channel model, with an editable name and a read-only display name.
 */
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts.Device.ViewModel
{
    public interface IChannelViewModel : IViewModel, INotifyPropertyChanged
    {
        IChannelModel Model { get; }
        string Name { get; set; }
        string DisplayName { get; }
    }
}
