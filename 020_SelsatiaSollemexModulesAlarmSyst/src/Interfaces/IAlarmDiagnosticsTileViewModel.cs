namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;

    /// <summary>
    /// The alarm diagnostics tile of the alarm system tiles region.
    /// </summary>
    public interface IAlarmDiagnosticsTileViewModel : ITileViewModel
    {
    }
}
