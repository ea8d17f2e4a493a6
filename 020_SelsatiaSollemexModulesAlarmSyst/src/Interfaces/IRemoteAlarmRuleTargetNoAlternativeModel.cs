namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;

    /// <summary>
    /// Target of a CMS rule that has no alternative path.
    /// </summary>
    public interface IRemoteAlarmRuleTargetNoAlternativeModel : IRemoteAlarmRuleTargetModel
    {
    }
}
