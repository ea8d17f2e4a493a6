/*
 * Kinds of alarm events, from alarm types and control-unit variants to troubles, delay begin and
 * end pairs, arming changes and chime. Values are implicit, 0 for Burglar up to 25 for Chime, so
 * inserting a member shifts every later number.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Provider
{
    /// <summary>
    /// Alarm Event Type.
    /// </summary>
    public enum AlarmEvent
    {
        Burglar,
        Panic,
        Fire,
        Medical,
        Vital,
        Sabotage,
        SabotageControlUnit,
        SabotageCodeEntry,
        Supervision,
        TechnicalAlarm,
        TechnicalUrgent,
        SystemTrouble,
        CommunicationTrouble,
        Jamming,
        LowBattery,
        LowBatteryControlUnit,
        MainPowerFailure,
        EntryDelayBegin,
        EntryDelayEnd,
        ExitDelayBegin,
        ExitDelayEnd,
        ArmAway,
        ArmToStay,
        Disarm,
        FailToArm,
        Chime
    }
}
