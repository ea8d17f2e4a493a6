/*
 * SMS reporting target over IRemoteAlarmRuleTargetSmsModel, whose only setting is a phone number.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;

    public interface IRemoteAlarmRuleTargetSmsViewModel : IRemoteAlarmRuleTargetTypedViewModel<IRemoteAlarmRuleTargetSmsModel>
    {
        string PhoneNumber { get; set; }
    }
}
