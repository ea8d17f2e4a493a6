namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces
{
    using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;

    /// <summary>
    /// The timer tile of the project tiles region.
    /// </summary>
    public interface ITimerTileViewModel : ITileViewModel, IQuickNavigationItemViewModel
    {
    }
}
