/*
 * Voice reporting target over IRemoteAlarmRuleTargetVoiceModel. It holds a phone number, an
 * alternative number switched on by a bool, and a flag for whether acknowledgement is required.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;

    public interface IRemoteAlarmRuleTargetVoiceViewModel : IRemoteAlarmRuleTargetTypedViewModel<IRemoteAlarmRuleTargetVoiceModel>
    {
        string PhoneNumber { get; set; }
        bool AlternativPhoneActive { get; set; }
        string AlternativPhoneNumber { get; set; }
        bool AcknowlegeRequired { get; set; }
    }
}
