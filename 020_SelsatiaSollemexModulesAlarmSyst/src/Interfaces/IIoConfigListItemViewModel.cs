/*
 * Describes one input/output device row: its entity model, a sort key, its channels, and a
 * selected channel that can also be set by id.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using ConfigurationServiceClient.Contracts;
    using Core.Contracts;

    public interface IIoConfigListItemViewModel : IListItemViewModel, IViewModel, INotifyPropertyChanged
    {
        IEntityModel Model { get; }

        string SortKey { get; }

        ObservableCollection<IListItemViewModel> Channels { get; }

        IListItemViewModel SelectedChannel { get; set; }

        void SetSelectedChannelById(IIdObject channelId);
    }
}
