/*
 * Lists the alarm system's events as 26 members numbered 0 to 25. Each member carries an
 * AlarmEvent attribute with three strings: an upper-case code, an icon resource name and a third
 * name. These strings fit the three text properties of IAlarmEventModel. IAlarmEvents.Create takes
 * these enum values and returns event view models for a host.
 */
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;

namespace Selsatia.Sollemex.Modules.AlarmSystem
{
    public enum AlarmEvent
    {
        /// <summary>
        /// Numbers are set explicitly, so adding or reordering members does not shift existing
        /// values. A new member needs a fresh number, because the compiler accepts duplicate enum
        /// values without complaint.
        /// </summary>
        [AlarmEvent("ALARM_BURGLAR", "SelsatiaIconToDo", "AlarmSystemEventBurglary")]
        Burglar = 0,

        [AlarmEvent("ALARM_PANIC", "SelsatiaIconToDo", "AlarmSystemEventPanic")]
        Panic = 1,

        [AlarmEvent("ALARM_FIRE", "SelsatiaIconToDo", "AlarmSystemEventFire")]
        Fire = 2,

        [AlarmEvent("ALARM_MEDICAL", "SelsatiaIconToDo", "AlarmSystemEventMedical")]
        Medical = 3,

        [AlarmEvent("ALARM_VITAL", "SelsatiaIconToDo", "AlarmSystemEventVital")]
        Vital = 4,

        [AlarmEvent("ALARM_SABOTAGE", "SelsatiaIconToDo", "AlarmSystemEventSabotage")]
        Sabotage = 5,

        /// <summary>
        /// The first string differs for each sabotage member, but this member and the next repeat
        /// Sabotage's third string. A lookup by the third string therefore cannot tell these three
        /// events apart.
        /// </summary>
        [AlarmEvent("ALARM_SABOTAGE_CONTROL_UNIT", "SelsatiaIconToDo", "AlarmSystemEventSabotage")]
        SabotageControlUnit = 6,

        [AlarmEvent("ALARM_SABOTAGE_CODE_ENTRY", "SelsatiaIconToDo", "AlarmSystemEventSabotage")]
        SabotageCodeEntry = 7,

        [AlarmEvent("ALARM_SUPERVISION", "SelsatiaIconToDo", "AlarmSystemEventSupervision")]
        Supervision = 8,

        [AlarmEvent("ALARM_TECHNICAL", "SelsatiaIconToDo", "AlarmSystemEventTechnicalAlarm")]
        TechnicalAlarm = 9,

        [AlarmEvent("ALARM_TECHNICAL_URGENT", "SelsatiaIconToDo", "AlarmSystemEventTechnicalUrgent")]
        TechnicalUrgent = 10,
      
        /// <summary>
        /// From here on the first string drops the ALARM_ prefix, so a prefix match on ALARM_ finds
        /// only members 0 to 10.
        /// </summary>
        [AlarmEvent("SYSTEM_TROUBLE", "SelsatiaIconToDo", "AlarmSystemEventSystemTrouble")]
        SystemTrouble = 11,

        [AlarmEvent("COMMUNICATION_TROUBLE", "SelsatiaIconToDo", "AlarmSystemEventCommunicationTrouble")]
        CommunicationTrouble = 12,

        [AlarmEvent("JAMMING", "SelsatiaIconToDo", "AlarmSystemEventWirelessCommunicationJamming")]
        Jamming = 13,

        [AlarmEvent("LOW_BATTERY", "SelsatiaIconToDo", "AlarmSystemEventLowBattery")]
        LowBattery = 14,

        [AlarmEvent("LOW_BATTERY_CONTROL_UNIT", "SelsatiaIconToDo", "AlarmSystemEventLowBatteryControlUnit")]
        LowBatteryControlUnit = 15,

        [AlarmEvent("MAIN_POWER_FAILURE", "SelsatiaIconToDo", "AlarmSystemEventMainPowerFailure")]
        MainPowerFailure = 16,
        
        [AlarmEvent("ENTRY_DELAY_BEGIN", "SelsatiaIconToDo", "AlarmSystemEventEntryDelayBegin")]
        EntryDelayBegin = 17,

        [AlarmEvent("ENTRY_DELAY_END", "SelsatiaIconToDo", "AlarmSystemEventEntryDelayEnd")]
        EntryDelayEnd = 18,

        [AlarmEvent("EXIT_DELAY_BEGIN", "SelsatiaIconToDo", "AlarmSystemEventExitDelayBegin")]
        ExitDelayBegin = 19,

        [AlarmEvent("EXIT_DELAY_END", "SelsatiaIconToDo", "AlarmSystemEventExitDelayEnd")]
        ExitDelayEnd = 20,

        [AlarmEvent("ARM_AWAY", "SelsatiaIconToDo", "AlarmSystemEventArmAway")]
        ArmAway = 21,

        /// <summary>
        /// The code ARM_STAY does not match the member name ArmToStay, so the first string is not
        /// derived from the name.
        /// </summary>
        [AlarmEvent("ARM_STAY", "SelsatiaIconToDo", "AlarmSystemEventArmToStay")]
        ArmToStay = 22,

        [AlarmEvent("DISARM", "SelsatiaIconToDo", "AlarmSystemEventDisarm")]
        Disarm = 23,

        [AlarmEvent("FAIL_TO_ARM", "SelsatiaIconToDo", "AlarmSystemEventFailToArm")]
        FailToArm = 24,

        [AlarmEvent("CHIME", "SelsatiaIconToDo", "AlarmSystemEventChime")]
        Chime = 25
    }
}
