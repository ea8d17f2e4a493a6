/*
 * Numbers alarm events for external detectors starting at 1, so FireAlarm is 9 and the value 0
 * names no member.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types
{
    public enum AlarmEventForExternalDetectors
    {
        BurglarAlarmArmedOrArmedToStay = 1,
        BurglarAlarmArmedAway,
        MedicalAlarm,
        PanicAlarm,
        VitalityConfirmation,
        SabotageAlarm,
        TechnicalAlarm,
        TechnicalUrgentAlarm,
        FireAlarm
    }
}
