using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Ui.DataPoints
{
    /// <summary>
    /// The sidebar of the selected internal data point (project variable); the sidebar view binds to it.
    /// </summary>
    public interface IInternalDataPointSidebarViewModel : INotifyPropertyChanged
    {
    }
}
