using System.ComponentModel;

namespace Selsatia.Sollemex.Universal.Interfaces
{
    /// <summary>
    /// An item that keeps its place in an ordered list through its smart index.
    /// </summary>
    public interface IPositionable : INotifyPropertyChanged
    {
        ISmartIndex SmartIndex { get; }
    }
}
