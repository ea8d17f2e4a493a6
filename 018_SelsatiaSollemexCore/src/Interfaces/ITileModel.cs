/*
 * Tile state with change notification, whose IsFinished flag is refreshed by calling
 * CheckIfFinished.
 */
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Interfaces
{
    public interface ITileModel : INotifyPropertyChanged
    {
        bool IsFinished { get; }
        void CheckIfFinished();
    }
}
