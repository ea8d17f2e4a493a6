/*
 * Remote alarm target of type CmsNoAlternative, holding no extra settings. It sets the target type
 * and then takes the first reporting type the factory returns for it, the type having to be set
 * first since the lookup uses it. Unlike the GSM, IP and PSTN targets it does not keep the list of
 * allowed reporting types.
 */
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Modules.AlarmSystem.Provider.Types;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Rules
{
    public class RemoteAlarmRuleTargetNoAlternativeModel : RemoteAlarmRuleTargetModel, IRemoteAlarmRuleTargetNoAlternativeModel
    {
        public RemoteAlarmRuleTargetNoAlternativeModel(IIdObject idObject)
            : base(idObject)
        {
            TargetType = RemoteAlarmTargetType.CmsNoAlternative;
            // Throws if the factory returns an empty sequence for this target type.
            ReportingType = ReportingGroupTypeFactory.GetGroupTypesForTargetType(TargetType).First();
        }
    }
}
