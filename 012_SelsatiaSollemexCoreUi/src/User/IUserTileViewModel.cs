using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;

namespace Selsatia.Sollemex.Core.Ui.User
{
    /// <summary>
    /// The user administration tile of the project overview.
    /// </summary>
    public interface IUserTileViewModel : ITileViewModel, IQuickNavigationItemViewModel
    {
    }
}
