using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
    /// <summary>
    /// The tile that opens the data points of the project.
    /// </summary>
    public interface IDataPointTileViewModel : ITileViewModel, IQuickNavigationItemViewModel
    {
    }
}
