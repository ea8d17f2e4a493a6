/*
 * Shared contract for remote alarm rules: an entity and IGdsObject that hosts alarm event groups
 * and carries a rule type and integer priority.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    public interface IRemoteAlarmRuleModelBase : IEntityModel, IGdsObject, IAlarmEventGroupHostModel
    {
        RemoteAlarmRuleTypeEnum RemoteAlarmRuleType { get; set; }
        int Priority { get; set; }
    }
}
