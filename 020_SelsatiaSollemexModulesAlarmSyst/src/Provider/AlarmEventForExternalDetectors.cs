/*
 * Alarm events selectable for external detectors, numbered from 1; value 0 matches no member, so
 * the default is unnamed.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Provider
{
    public enum AlarmEventForExternalDetectors
    {
        BurglarAlarmArmedOrArmedToStay = 1,
        BurglarAlarmArmedAway = 2,
        MedicalAlarm = 3,
        PanicAlarm = 4,
        VitalAlarm = 5,

        SabotageAlarm = 6,
        TechnicalAlarm = 7,
        TechnicalUrgentAlarm = 8,

        FireAlarm = 9
    }
}
