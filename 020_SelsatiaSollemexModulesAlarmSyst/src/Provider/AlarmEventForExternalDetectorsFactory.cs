/*
 * Maps each external-detector alarm event to four fixed settings (unique name, icon resource key,
 * display text and history resource key) and turns events into view models. One private dictionary
 * drives every method. Lookups by event use its keys, while lookups by unique name scan its
 * values, so the unique names must stay distinct. GetUniqueName and GetEventByUniqueName are
 * inverses, for example PanicAlarm and "ALARM_PANIC".
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Modules.AlarmSystem.ViewModel;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Provider
{
    using Resources = Selsatia.Sollemex.Resources.Resources;

    public static class AlarmEventForExternalDetectorsFactory
    {
        #region private members
        /// <summary>
        /// One row of settings. DisplayName holds text already read from Resources, whereas
        /// IconResource and HistoryResource hold resource key names as plain strings.
        /// </summary>
        private class AlarmEventSetting
        {
            internal string UniqueName { get; set; }
            internal string IconResource { get; set; }
            internal string DisplayName { get; set; }
            internal string HistoryResource { get; set; }
        }

        /// <summary>
        /// Nine entries, one for each event in AlarmEvents. The display texts are read from
        /// Resources once, when the class is first initialized, and are not read again. Asking for
        /// an event not listed here makes the indexer throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<AlarmEventForExternalDetectors, AlarmEventSetting> EventDictionary = new Dictionary<AlarmEventForExternalDetectors, AlarmEventSetting>
        {
            {
                AlarmEventForExternalDetectors.BurglarAlarmArmedOrArmedToStay, new AlarmEventSetting {UniqueName = "ALARM_BURGLAR", IconResource = "SelsatiaIconAlarmDefault", DisplayName = Resources.AlarmSystemEventAlarmArmedOrArmedToStay, HistoryResource = "AlarmSystemEventBurglaryArmedOrArmedToStay"}
            },

            {
                AlarmEventForExternalDetectors.BurglarAlarmArmedAway, new AlarmEventSetting {UniqueName = "ALARM_BURGLAR_AWAY", IconResource = "SelsatiaIconAlarmDefault", DisplayName = Resources.AlarmSystemEventAlarmWhenArmed, HistoryResource = "AlarmSystemEventBurglaryArmed"}
            },

            {
                AlarmEventForExternalDetectors.PanicAlarm, new AlarmEventSetting {UniqueName = "ALARM_PANIC", IconResource = "SelsatiaIconAlarmPanic", DisplayName = Resources.AlarmSystemEventPanic, HistoryResource = "AlarmSystemEventPanic"}
            },

            {
                AlarmEventForExternalDetectors.FireAlarm, new AlarmEventSetting {UniqueName = "ALARM_FIRE", IconResource = "SelsatiaIconStatusFire", DisplayName = Resources.AlarmSystemEventFire, HistoryResource = "AlarmSystemEventFire"}
            },

            {
                AlarmEventForExternalDetectors.MedicalAlarm, new AlarmEventSetting {UniqueName = "ALARM_MEDICAL", IconResource = "SelsatiaIconStatusMedical", DisplayName = Resources.AlarmSystemEventMedical, HistoryResource = "AlarmSystemEventMedical"}
            },

            {
                AlarmEventForExternalDetectors.VitalAlarm, new AlarmEventSetting {UniqueName = "ALARM_VITAL", IconResource = "SelsatiaIconAlarmVital", DisplayName = Resources.AlarmSystemEventVital, HistoryResource = "AlarmSystemEventVital"}
            },

            {
                AlarmEventForExternalDetectors.SabotageAlarm, new AlarmEventSetting {UniqueName = "ALARM_SABOTAGE", IconResource = "SelsatiaIconAlarmSabotage", DisplayName = Resources.AlarmSystemEventSabotage, HistoryResource = "AlarmSystemEventSabotage"}
            },

            {
                AlarmEventForExternalDetectors.TechnicalAlarm, new AlarmEventSetting {UniqueName = "ALARM_TECHNICAL", IconResource = "SelsatiaIconAlarmTechnical", DisplayName = Resources.AlarmSystemEventTechnicalAlarm, HistoryResource = "AlarmSystemEventTechnicalAlarm"}
            },

            {
                AlarmEventForExternalDetectors.TechnicalUrgentAlarm, new AlarmEventSetting {UniqueName = "ALARM_TECHNICAL_URGENT", IconResource = "SelsatiaIconTodo", DisplayName = Resources.AlarmSystemEventTechnicalUrgent, HistoryResource = "AlarmSystemEventTechnicalUrgent"}
            }
        };
        #endregion

        #region public properties
        /// <summary>
        /// Returns a fresh array on every read, so a caller may reorder or change it without
        /// affecting others. Its order (fire before panic, sabotage last) differs from the
        /// dictionary's.
        /// </summary>
        public static AlarmEventForExternalDetectors[] AlarmEvents =>
            new[]
            {
                AlarmEventForExternalDetectors.BurglarAlarmArmedOrArmedToStay,
                AlarmEventForExternalDetectors.BurglarAlarmArmedAway,
                AlarmEventForExternalDetectors.FireAlarm,
                AlarmEventForExternalDetectors.PanicAlarm,
                AlarmEventForExternalDetectors.MedicalAlarm,
                AlarmEventForExternalDetectors.VitalAlarm,
                AlarmEventForExternalDetectors.TechnicalAlarm,
                AlarmEventForExternalDetectors.TechnicalUrgentAlarm,
                AlarmEventForExternalDetectors.SabotageAlarm,
            };
        #endregion

        #region public methods
        /// <summary>
        /// Builds one view model per given event, in the given order, passing the unique name,
        /// display text and icon key; the history key is not passed. No arguments give an empty
        /// list, a repeated event gives repeated view models, and a null array makes Select throw.
        /// </summary>
        public static IList<AlarmEventViewModel> CreateViewModels(params AlarmEventForExternalDetectors[] alarmEvents) => alarmEvents.Select(
            alarmEvent => new AlarmEventViewModel(
                EventDictionary[alarmEvent].UniqueName,
                EventDictionary[alarmEvent].DisplayName,
                EventDictionary[alarmEvent].IconResource)).ToList();

        public static string GetUniqueName(AlarmEventForExternalDetectors alarmEvent)
        {
            return EventDictionary[alarmEvent].UniqueName;
        }

        public static string GetDisplayName(AlarmEventForExternalDetectors alarmEvent)
        {
            return EventDictionary[alarmEvent].DisplayName;
        }

        /// <summary>
        /// Scans the values for a case-sensitive ordinal match, so "ALARM_FIRE" gives
        /// "AlarmSystemEventFire". Single throws InvalidOperationException when no name matches,
        /// which includes null or a differently cased name.
        /// </summary>
        public static string GetHistoryResource(string uniqueName)
        {
            return EventDictionary.Values.Single(value => value.UniqueName.Equals(uniqueName)).HistoryResource;
        }


        /// <summary>
        /// Uses the same scan as GetHistoryResource but returns the matching key:
        /// "ALARM_TECHNICAL_URGENT" gives TechnicalUrgentAlarm, and an unknown name throws.
        /// </summary>
        public static AlarmEventForExternalDetectors GetEventByUniqueName(string uniqueName)
        {
            return EventDictionary.Single(me => me.Value.UniqueName.Equals(uniqueName)).Key;
        }
        #endregion
    }
}
