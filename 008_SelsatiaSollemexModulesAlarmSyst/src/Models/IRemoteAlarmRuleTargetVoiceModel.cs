/*
 * Describes a voice call target with a primary number, an optional alternative number and an
 * acknowledge flag.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    public interface IRemoteAlarmRuleTargetVoiceModel : IRemoteAlarmRuleTargetModel
    {
        string PhoneNumber { get; set; }
        bool AlternativPhoneActive { get; set; }
        string AlternativPhoneNumber { get; set; }
        bool AcknowlegeRequired { get; set; }
    }
}
