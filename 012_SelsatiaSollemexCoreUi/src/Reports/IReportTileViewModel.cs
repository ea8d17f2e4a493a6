using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;

namespace Selsatia.Sollemex.Core.Ui.Reports
{
    /// <summary>
    /// The documentation (report) tile of the project overview.
    /// </summary>
    public interface IReportTileViewModel : ITileViewModel, IQuickNavigationItemViewModel
    {
    }
}
