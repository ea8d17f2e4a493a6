using System.ComponentModel;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    /// <summary>
    /// Searches the network for one device; Spinning is true while the search shows.
    /// </summary>
    public interface IDiscoverDeviceHandler : INotifyPropertyChanged
    {
        ICommand SearchForDeviceCommand { get; }

        bool Spinning { get; }
    }
}
