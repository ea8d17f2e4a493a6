namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces
{
    using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;

    /// <summary>
    /// The scenes tile of the project tiles region.
    /// </summary>
    public interface IScenesTileViewModel : ITileViewModel, IQuickNavigationItemViewModel
    {
    }
}
