/*
 * Voice-call rule target contract: phone number, alternative number, and whether acknowledgement
 * is required.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IRemoteAlarmRuleTargetVoiceModel : IRemoteAlarmRuleTargetModel
    {
        string PhoneNumber { get; set; }

        bool AlternativPhoneActive { get; set; }

        string AlternativPhoneNumber { get; set; }

        bool AcknowlegeRequired { get; set; }
    }
}
