/*
 * Base for remote alarm targets, adding a reporting group type and a target type to the entity
 * model. Neither is set here; each subclass constructor assigns its own target type and default
 * reporting type.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Rules
{
    public class RemoteAlarmRuleTargetModel : EntityModelBase, IRemoteAlarmRuleTargetModel
    {
        public RemoteAlarmRuleTargetModel(IIdObject idObject)
            : base(idObject)
        {
        }

        public ReportingGroupType ReportingType { get; set; }

        public RemoteAlarmTargetType TargetType { get; set; }
    }
}
