/*
 * Builds a target view model from a target model, its parent rule model and qualified association
 * collection names. The result is typed only as the base target interface, so the implementation
 * decides which typed variant it returns.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using System.Collections.Generic;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
    using Selsatia.Sollemex.Universal.Types;

    public interface IRemoteAlarmRuleTargetViewModelFactory
    {
        IRemoteAlarmRuleTargetViewModel CreateViewModel(IRemoteAlarmRuleTargetModel model, 
                                                        IRemoteAlarmRuleModelBase parent, 
                                                        IEnumerable<QualifiedName> associationCollectionNames);
    }
}
