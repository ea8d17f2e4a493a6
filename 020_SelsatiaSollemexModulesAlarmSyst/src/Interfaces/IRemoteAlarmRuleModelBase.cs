/*
 * Common contract for remote alarm rules: inherited event groups, plus the rule kind (custom or
 * CMS) and an integer priority.
 */
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Rules;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IRemoteAlarmRuleModelBase : IAlarmEventGroupHostModel
    {
        RemoteAlarmRuleTypeEnum RemoteAlarmRuleType { get; set; }

        int Priority { get; set; }
    }
}
