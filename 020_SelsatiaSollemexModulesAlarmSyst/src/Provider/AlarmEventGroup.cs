/*
 * Alarm event group kinds, numbered implicitly from AlarmAway = 0 to VitalAlarm = 12.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Provider
{
    public enum AlarmEventGroup
    {
        AlarmAway,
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
        VitalAlarm,
    }
}
