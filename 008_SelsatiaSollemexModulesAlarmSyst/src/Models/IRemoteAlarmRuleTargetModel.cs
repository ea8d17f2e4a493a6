/*
 * Base of every remote alarm target: an entity holding its medium as a RemoteAlarmTargetType and
 * one reporting group type.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    public interface IRemoteAlarmRuleTargetModel : IEntityModel
    {
        RemoteAlarmTargetType TargetType { get; set; }
        ReportingGroupType ReportingType { get; set; }
    }
}
