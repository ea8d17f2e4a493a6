/*
 * SMS rule target contract adding only a destination phone number.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IRemoteAlarmRuleTargetSmsModel : IRemoteAlarmRuleTargetModel
    {
        string PhoneNumber { get; set; }
    }
}
