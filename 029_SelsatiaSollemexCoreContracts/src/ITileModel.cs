/*
 * Tile whose finished flag raises property change notifications.
 */
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface ITileModel : INotifyPropertyChanged
    {
        bool IsFinished { get; }
    }
}
