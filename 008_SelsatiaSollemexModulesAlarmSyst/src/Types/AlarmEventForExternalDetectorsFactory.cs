/*
 * Maps each external-detector alarm event to its unique name, icon resource name, localized
 * display name and history resource name, all held in one static dictionary. Callers go from an
 * event to its view model, unique name or display name, and from a unique name back to its event
 * or history resource. The enum-to-setting lookups use the dictionary indexer, and the reverse
 * lookups scan all values.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types
{
    using Selsatia.Sollemex.Resources;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Contains all alarm events, that exists
    /// </summary>
    public static class AlarmEventForExternalDetectorsFactory
    {
        /// <summary>
        /// Holds nine entries, one per event in AlarmEvents, though in a different order. An event
        /// missing here makes CreateViewModels, GetUniqueName and GetDisplayName throw
        /// KeyNotFoundException. Each DisplayName is read from Resources once, when this static
        /// field is initialized, so later reads return that stored string and do not go back to
        /// Resources.
        /// </summary>
        private static readonly Dictionary<AlarmEventForExternalDetectors, AlarmEventSetting> EventDictionary =
            new Dictionary<AlarmEventForExternalDetectors, AlarmEventSetting>
            {
                {
                    AlarmEventForExternalDetectors.BurglarAlarmArmedOrArmedToStay, 
                    new AlarmEventSetting
                    {
                        UniqueName = "ALARM_BURGLAR", 
                        IconResource = "SelsatiaIconAlarmDefault", 
                        DisplayName = Resources.AlarmSystemEventAlarmArmedOrArmedToStay,
                        HistoryResource = "AlarmSystemEventBurglaryArmedOrArmedToStay"
                    }
                }, 
                { 
                    AlarmEventForExternalDetectors.BurglarAlarmArmedAway, 
                    new AlarmEventSetting
                    {
                        UniqueName = "ALARM_BURGLAR_AWAY", 
                        IconResource = "SelsatiaIconAlarmDefault", 
                        DisplayName = Resources.AlarmSystemEventAlarmWhenArmed,
                        HistoryResource = "AlarmSystemEventBurglaryArmed"
                    }
                }, 
                { 
                    AlarmEventForExternalDetectors.PanicAlarm, 
                    new AlarmEventSetting
                    {
                        UniqueName = "ALARM_PANIC", 
                        IconResource = "SelsatiaIconAlarmPanic", 
                        DisplayName = Resources.AlarmSystemEventPanic,
                        HistoryResource = "AlarmSystemEventPanic"
                    }
                }, 
                { 
                    AlarmEventForExternalDetectors.FireAlarm, 
                    new AlarmEventSetting
                    {
                        UniqueName = "ALARM_FIRE", 
                        IconResource = "SelsatiaIconStatusFire", 
                        DisplayName = Resources.AlarmSystemEventFire,
                        HistoryResource = "AlarmSystemEventFire"
                    }
                }, 
                { 
                    AlarmEventForExternalDetectors.MedicalAlarm, 
                    new AlarmEventSetting
                    {
                        UniqueName = "ALARM_MEDICAL",  
                        IconResource = "SelsatiaIconStatusMedical", 
                        DisplayName = Resources.AlarmSystemEventMedical,
                        HistoryResource = "AlarmSystemEventMedical"
                    }
                }, 
                { 
                    AlarmEventForExternalDetectors.VitalityConfirmation, 
                    new AlarmEventSetting
                    {
                        UniqueName = "ALARM_VITAL", 
                        IconResource = "SelsatiaIconAlarmVital", 
                        DisplayName = Resources.AlarmSystemPresenceConfirmation,
                        HistoryResource = "AlarmSystemEventVital"
                    }
                },
                {
                    AlarmEventForExternalDetectors.SabotageAlarm, 
                    new AlarmEventSetting
                    {
                        UniqueName = "ALARM_SABOTAGE", 
                        IconResource = "SelsatiaIconAlarmSabotage", 
                        DisplayName = Resources.AlarmSystemEventSabotage,
                        HistoryResource = "AlarmSystemEventSabotage"
                    }
                }, 
                { AlarmEventForExternalDetectors.TechnicalAlarm, 
                    new AlarmEventSetting
                    {
                        UniqueName = "ALARM_TECHNICAL", 
                        IconResource = "SelsatiaIconAlarmTechnical", 
                        DisplayName = Resources.AlarmSystemEventTechnicalAlarm,
                        HistoryResource = "AlarmSystemEventTechnicalAlarm"
                    }                }, 
                {
                    AlarmEventForExternalDetectors.TechnicalUrgentAlarm,
                    new AlarmEventSetting
                    {
                        UniqueName = "ALARM_TECHNICAL_URGENT", 
                        IconResource = "SelsatiaIconAlarmTechnicalUrgent", 
                        DisplayName = Resources.AlarmSystemEventTechnicalUrgent,
                        HistoryResource = "AlarmSystemEventTechnicalUrgent"
                    }
                }
            };

        /// <summary>
        /// Array of available AlarmEvents
        /// </summary>
        public static AlarmEventForExternalDetectors[] AlarmEvents => new[]
        {
            AlarmEventForExternalDetectors.BurglarAlarmArmedOrArmedToStay,
            AlarmEventForExternalDetectors.BurglarAlarmArmedAway,
            AlarmEventForExternalDetectors.FireAlarm,
            AlarmEventForExternalDetectors.PanicAlarm,
            AlarmEventForExternalDetectors.MedicalAlarm,
            AlarmEventForExternalDetectors.VitalityConfirmation,
            AlarmEventForExternalDetectors.TechnicalAlarm,
            AlarmEventForExternalDetectors.TechnicalUrgentAlarm,
            AlarmEventForExternalDetectors.SabotageAlarm
        };

        /// <summary>
        /// Creates a new <see cref="AlarmEventViewModel"/> for the given alarm event
        /// </summary>
        /// <param name="alarmEvents">Alarm event to create view model for</param>
        /// <returns>List of instantiated AlarmEventViewmodels</returns>
        public static IList<AlarmEventViewModel> CreateViewModels(params AlarmEventForExternalDetectors[] alarmEvents)
        {
            // Builds one view model per argument in the order given, using three indexer lookups
            // per event. Repeated events give separate instances, and no arguments give an empty
            // list. A null array makes Select throw ArgumentNullException. For example,
            // CreateViewModels(FireAlarm) gives one view model with identifier "ALARM_FIRE" and
            // icon "SelsatiaIconStatusFire".
            return alarmEvents.Select(alarmEvent => new AlarmEventViewModel(EventDictionary[alarmEvent].UniqueName, EventDictionary[alarmEvent].DisplayName, EventDictionary[alarmEvent].IconResource)).ToList();
        }

        /// <summary>
        /// Returns the unique name of an AlarmEvent
        /// </summary>
        /// <param name="alarmEvent">AlarmEvent to get name for</param>
        /// <returns>Unique event name of AlarmEvent</returns>
        public static string GetUniqueName(AlarmEventForExternalDetectors alarmEvent)
        {
            // Uses the indexer, so an event with no entry throws KeyNotFoundException instead of
            // returning null.
            return EventDictionary[alarmEvent].UniqueName;
        }

        /// <summary>
        /// Returns the displayname of an AlarmEvent
        /// </summary>
        /// <param name="alarmEvent">AlarmEvent to get displayname for</param>
        /// <returns>DisplayName of AlarmEvent</returns>
        public static string GetDisplayName(AlarmEventForExternalDetectors alarmEvent)
        {
            // Returns the stored localized string; for example, MedicalAlarm gives the value of
            // Resources.AlarmSystemEventMedical.
            return EventDictionary[alarmEvent].DisplayName;
        }

        /// <summary>
        /// Gets the history resource.
        /// </summary>
        /// <param name="uniqueName">Name of the unique.</param>
        /// <returns>Returns teh resource name containing the localized history translation</returns>
        public static string GetHistoryResource(string uniqueName)
        {
            // Scans the values for an exact, case-sensitive match. Single throws
            // InvalidOperationException when no value matches, which includes a null argument, and
            // also when more than one matches. For example, "ALARM_FIRE" gives
            // "AlarmSystemEventFire", while "alarm_fire" throws.
            return EventDictionary.Values.Single(value => value.UniqueName.Equals(uniqueName)).HistoryResource;
        }

        /// <summary>
        /// Gets the event of the unique Name
        /// </summary>
        public static AlarmEventForExternalDetectors GetEventByUniqueName(string uniqueName)
        {
            // Does the same scan as GetHistoryResource but returns the key, so "ALARM_PANIC" gives
            // PanicAlarm. Unknown or null names throw InvalidOperationException.
            return EventDictionary.Single(me => me.Value.UniqueName.Equals(uniqueName)).Key;
        }

        /// <summary>
        /// A private record for one event's settings, created only in the dictionary initializer
        /// above.
        /// </summary>
        private class AlarmEventSetting
        {
            /// <summary>
            /// Must be distinct across entries, because the reverse lookups use Single; all nine
            /// current values differ.
            /// </summary>
            internal string UniqueName { get; set; }
            internal string IconResource { get; set; }
            internal string DisplayName { get; set; }
            /// <summary>
            /// Stores a resource key name, not translated text, unlike DisplayName, which is
            /// already resolved.
            /// </summary>
            internal string HistoryResource { get; set; }
        }
    }
}
