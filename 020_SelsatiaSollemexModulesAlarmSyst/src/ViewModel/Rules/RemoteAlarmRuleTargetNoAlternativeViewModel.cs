using System.Collections.Generic;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Rules
{
    /// <summary>
    /// The "no alternative" choice of a CMS rule: it has nothing to edit.
    /// </summary>
    public class RemoteAlarmRuleTargetNoAlternativeViewModel : RemoteAlarmRuleTargetViewModel<IRemoteAlarmRuleTargetNoAlternativeModel>
    {
        public RemoteAlarmRuleTargetNoAlternativeViewModel(IRemoteAlarmRuleTargetNoAlternativeModel model, IRemoteAlarmRuleModelBase remoteAlarmRuleModel, IRemoteAlarmRuleService remoteAlarmRuleService, IEnumerable<QualifiedName> associationCollectionNames)
            : base(model, remoteAlarmRuleModel, remoteAlarmRuleService, associationCollectionNames)
        {
        }

        public override bool ValidateUpdatable() => false;

        public override void UpdateModel()
        {
        }
    }
}
