namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;

    /// <summary>
    /// Custom remote alarm rule: the shared rule fields with its alarm event groups.
    /// </summary>
    public interface IRemoteAlarmCustomRuleModel : IRemoteAlarmRuleModelBase
    {
    }
}
