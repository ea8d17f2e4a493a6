/*
 * Adds a typed Model to a target view model. Because TModel is covariant, an SMS target also
 * counts as typed over IRemoteAlarmRuleTargetModel.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;

    public interface IRemoteAlarmRuleTargetTypedViewModel<out TModel> : IRemoteAlarmRuleTargetViewModel where TModel : IRemoteAlarmRuleTargetModel
    {
        TModel Model { get; }
    }
}
