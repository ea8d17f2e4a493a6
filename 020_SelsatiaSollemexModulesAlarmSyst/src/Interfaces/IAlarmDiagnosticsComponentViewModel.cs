namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Modules.AlarmSystem.ViewModel;

    /// <summary>
    /// One alarm component in the alarm diagnostics list.
    /// </summary>
    public interface IAlarmDiagnosticsComponentViewModel : IAlarmDiagnosticsItemViewModel
    {
        IAlarmComponentModel Model { get; }
    }
}
