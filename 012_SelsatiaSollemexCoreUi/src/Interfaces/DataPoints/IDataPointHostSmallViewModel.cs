/*
 * A small data point host view model that raises change notifications. Its settable members say
 * whether it is open or a library, which access kinds it accepts, its settings key and its
 * selected data point.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts.DataPoints;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints
{
    public interface IDataPointHostSmallViewModel : INotifyPropertyChanged
    {
        bool IsOpen { get; set; }
        bool AcceptsEventing { get; set; }
        bool AcceptsReading { get; set; }
        bool AcceptsWriting { get; set; }
        string SettingsKey { get; set; }
        IDataPointInfo SelectedDataPoint { get; set; }
        bool IsLibrary { get; set; }
    }
}
