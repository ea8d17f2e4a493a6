namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;

    /// <summary>
    /// The alarm system tile of the project tiles region; it opens the alarm system container.
    /// </summary>
    public interface IAlarmSystemTileViewModel : ITileViewModel, IQuickNavigationItemViewModel
    {
    }
}
