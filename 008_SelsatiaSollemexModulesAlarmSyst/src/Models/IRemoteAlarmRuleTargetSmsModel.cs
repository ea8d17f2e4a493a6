/*
 * Describes an SMS target, which needs only a phone number.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    public interface IRemoteAlarmRuleTargetSmsModel : IRemoteAlarmRuleTargetModel
    {
        string PhoneNumber { get; set; }
    }
}
