using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
    /// <summary>
    /// State of the data point tile: finished once the project has a physical device.
    /// </summary>
    public interface IDataPointTileModel : INotifyPropertyChanged
    {
        bool IsFinished { get; }
    }
}
