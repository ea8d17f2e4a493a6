/*
 * Base for every rule target: a named entity carrying its target kind and one reporting format.
 */
using Selsatia.Sollemex.Modules.AlarmSystem.Provider.Types;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IRemoteAlarmRuleTargetModel : INamedEntity
    {
        RemoteAlarmTargetType TargetType { get; set; }

        ReportingGroupType ReportingType { get; set; }
    }
}
