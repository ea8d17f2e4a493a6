namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Modules.AlarmSystem.ViewModel;

    /// <summary>
    /// The alarm device in the alarm diagnostics list.
    /// </summary>
    public interface IAlarmDiagnosticsDeviceViewModel : IAlarmDiagnosticsItemViewModel
    {
        IPhysicalDeviceModel Model { get; }
    }
}
