/*
 * Bindable list entry with a display name, an icon resource key, and a second icon key gated by
 * ShowIcon2.
 */
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IListItemViewModel : IViewModel, INotifyPropertyChanged
    {
        string DisplayName { get; }
        string Icon1ResourceKey { get; }
        bool ShowIcon2 { get; }
        string Icon2ResourceKey { get; }
    }
}
