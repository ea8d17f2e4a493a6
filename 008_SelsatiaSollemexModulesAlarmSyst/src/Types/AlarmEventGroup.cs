/*
 * Lists alarm, arming, disarm, chime and message event groups, numbered implicitly from AlarmAway
 * at 0 to VitalAlarm at 12.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types
{
    public enum AlarmEventGroup
    {
        AlarmAway = 0,
        AlarmStay,
        ArmAway,
        ArmStay,
        Chime,
        Disarm,
        FireAlarm,
        InfoMessage,
        MedicalAlarm,
        PanicAlarm,
        TechnicalAlarm,
        TechnicalAlarmUrgent,
        VitalAlarm
    }
}
