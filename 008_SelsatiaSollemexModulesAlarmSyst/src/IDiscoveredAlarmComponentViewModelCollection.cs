namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Universal.Collections;

    /// <summary>
    /// The alarm components the alarm device reports as learned in and not yet in the project.
    /// </summary>
    public interface IDiscoveredAlarmComponentViewModelCollection : IObservableCollection<IDiscoveredAlarmComponentViewModel>
    {
    }
}
