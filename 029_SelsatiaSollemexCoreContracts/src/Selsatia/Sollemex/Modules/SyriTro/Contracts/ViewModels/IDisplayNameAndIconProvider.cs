using System.ComponentModel;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.ViewModels
{
    /// <summary>
    /// Gives the display name and icon of a channel and raises PropertyChanged when they change.
    /// </summary>
    public interface IDisplayNameAndIconProvider : INotifyPropertyChanged
    {
        string DisplayName { get; }

        string IconId { get; }
    }
}
