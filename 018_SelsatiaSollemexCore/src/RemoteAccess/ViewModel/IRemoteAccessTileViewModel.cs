using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;

namespace Selsatia.Sollemex.Core.RemoteAccess.ViewModel
{
    /// <summary>
    /// The tile that opens the remote access of the project.
    /// </summary>
    public interface IRemoteAccessTileViewModel : ITileViewModel, IQuickNavigationItemViewModel
    {
    }
}
