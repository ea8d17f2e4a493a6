using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Ui.DataPoints
{
    /// <summary>
    /// The sidebar of the selected device data point; the sidebar view binds to it.
    /// </summary>
    public interface IDeviceDataPointSidebarViewModel : INotifyPropertyChanged
    {
    }
}
