#pragma warning disable 1591

namespace Selsatia.Sollemex.Resources {
    using System;
    
    
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to A &lt;b&gt;{0}&lt;/b&gt; of &lt;b&gt;{1}&lt;/b&gt; {2} changed from &lt;b&gt;{3}&lt;/b&gt; to &lt;b&gt;{4}&lt;/b&gt;..
        /// </summary>
        public static string ChangeLogMultipleParametersOfObjectTypeChanged {
            get {
                return ResourceManager.GetString("ChangeLogMultipleParametersOfObjectTypeChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Multiple channels/devices got reordered..
        /// </summary>
        public static string ChangeLogMultiReorderOperation {
            get {
                return ResourceManager.GetString("ChangeLogMultiReorderOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A new event has been added to the &lt;b&gt;{0}&lt;/b&gt; output channel..
        /// </summary>
        public static string ChangeLogOutputChannelAddEvent {
            get {
                return ResourceManager.GetString("ChangeLogOutputChannelAddEvent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The &lt;b&gt;{0}&lt;/b&gt; of the &lt;b&gt;{1}&lt;/b&gt; output channel was changed from &lt;b&gt;{2}&lt;/b&gt; to &lt;b&gt;{3}&lt;/b&gt;..
        /// </summary>
        public static string ChangeLogOutputChannelChanged {
            get {
                return ResourceManager.GetString("ChangeLogOutputChannelChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The event &lt;b&gt;{0}&lt;/b&gt; has been removed from the output channel &lt;b&gt;{1}&lt;/b&gt;..
        /// </summary>
        public static string ChangeLogOutputChannelRemoveEvent {
            get {
                return ResourceManager.GetString("ChangeLogOutputChannelRemoveEvent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;b&gt;{0}&lt;/b&gt; was added to the project as a paired device.
        /// </summary>
        public static string ChangeLogPairDevice {
            get {
                return ResourceManager.GetString("ChangeLogPairDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;b&gt;{0}&lt;/b&gt; was paired with the project as a paired device.
        /// </summary>
        public static string ChangeLogPairedComponent {
            get {
                return ResourceManager.GetString("ChangeLogPairedComponent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;b&gt;{0}&lt;/b&gt; was removed from the project.
        /// </summary>
        public static string ChangeLogPairedDeviceRemoved {
            get {
                return ResourceManager.GetString("ChangeLogPairedDeviceRemoved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} drive were copied and pasted in.
        /// </summary>
        public static string ChangeLogPastedManyDataPointsMessage {
            get {
                return ResourceManager.GetString("ChangeLogPastedManyDataPointsMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The &lt;b&gt;{0}&lt;/b&gt; drive was copied and pasted in.
        /// </summary>
        public static string ChangeLogPastedOneDataPointMessage {
            get {
                return ResourceManager.GetString("ChangeLogPastedOneDataPointMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The firmware updates were performed during importing the project..
        /// </summary>
        public static string ChangeLogProjectFirmwareUpdated {
            get {
                return ResourceManager.GetString("ChangeLogProjectFirmwareUpdated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Intrusion detection was activated in the project.
        /// </summary>
        public static string ChangeLogProjectScopeAlarmSecurityGuardActivated {
            get {
                return ResourceManager.GetString("ChangeLogProjectScopeAlarmSecurityGuardActivated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Intrusion detection was deactivated in the project.
        /// </summary>
        public static string ChangeLogProjectScopeAlarmSecurityGuardDeactivated {
            get {
                return ResourceManager.GetString("ChangeLogProjectScopeAlarmSecurityGuardDeactivated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The project was changed from &lt;b&gt;{0}&lt;/b&gt; to &lt;b&gt;{1}&lt;/b&gt; scope.
        /// </summary>
        public static string ChangeLogProjectScopeChanged {
            get {
                return ResourceManager.GetString("ChangeLogProjectScopeChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User &lt;b&gt;{0}&lt;/b&gt; removed access for all &lt;b&gt;{1}&lt;/b&gt; security areas..
        /// </summary>
        public static string ChangeLogRemovedUserAccessForSecurityArea {
            get {
                return ResourceManager.GetString("ChangeLogRemovedUserAccessForSecurityArea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The reorder operation of &lt;b&gt;{0}&lt;/b&gt; got changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;..
        /// </summary>
        public static string ChangeLogReorderOperation {
            get {
                return ResourceManager.GetString("ChangeLogReorderOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configuration was resetted to default (with user administration).
        /// </summary>
        public static string ChangeLogResetConfiguration {
            get {
                return ResourceManager.GetString("ChangeLogResetConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configuration of &lt;b&gt;{0}&lt;/b&gt; opening &lt;b&gt;{1}&lt;/b&gt; to default set..
        /// </summary>
        public static string ChangeLogResetSDAConfiguration {
            get {
                return ResourceManager.GetString("ChangeLogResetSDAConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The configuration of &lt;b&gt;{0}&lt;/b&gt; opening &lt;b&gt;{1}&lt;/b&gt; was changed..
        /// </summary>
        public static string ChangeLogSdaConfigurationChanged {
            get {
                return ResourceManager.GetString("ChangeLogSdaConfigurationChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The weekday of the &lt;b&gt;{0}&lt;/b&gt; timer has been changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;.
        /// </summary>
        public static string ChangeLogSingleWeekDaySelectedIndexChanged {
            get {
                return ResourceManager.GetString("ChangeLogSingleWeekDaySelectedIndexChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No change logs. Device is not connected..
        /// </summary>
        public static string ChangeLogsNotConnected {
            get {
                return ResourceManager.GetString("ChangeLogsNotConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to day.
        /// </summary>
        public static string ChangeLogTimeDay {
            get {
                return ResourceManager.GetString("ChangeLogTimeDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to days.
        /// </summary>
        public static string ChangeLogTimeDays {
            get {
                return ResourceManager.GetString("ChangeLogTimeDays", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to hour.
        /// </summary>
        public static string ChangeLogTimeHour {
            get {
                return ResourceManager.GetString("ChangeLogTimeHour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to hours.
        /// </summary>
        public static string ChangeLogTimeHours {
            get {
                return ResourceManager.GetString("ChangeLogTimeHours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last changes.
        /// </summary>
        public static string ChangeLogTimeLastChanges {
            get {
                return ResourceManager.GetString("ChangeLogTimeLastChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last read: {0} | Last write: {1}.
        /// </summary>
        public static string ChangeLogTimeMessage {
            get {
                return ResourceManager.GetString("ChangeLogTimeMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to minute.
        /// </summary>
        public static string ChangeLogTimeMinute {
            get {
                return ResourceManager.GetString("ChangeLogTimeMinute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to minutes.
        /// </summary>
        public static string ChangeLogTimeMinutes {
            get {
                return ResourceManager.GetString("ChangeLogTimeMinutes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The earliest trigger time of the timer &lt;b&gt;{0}&lt;/b&gt; was changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;.
        /// </summary>
        public static string ChangeLogTimerSettingAtEarliest {
            get {
                return ResourceManager.GetString("ChangeLogTimerSettingAtEarliest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The latest trigger time of the timer &lt;b&gt;{0}&lt;/b&gt; was changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;.
        /// </summary>
        public static string ChangeLogTimerSettingAtLatest {
            get {
                return ResourceManager.GetString("ChangeLogTimerSettingAtLatest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The date of the timer &lt;b&gt;{0}&lt;/b&gt; was changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;.
        /// </summary>
        public static string ChangeLogTimerSettingDayChanged {
            get {
                return ResourceManager.GetString("ChangeLogTimerSettingDayChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The recurrence selection of &lt;b&gt;{0}&lt;/b&gt; was changed..
        /// </summary>
        public static string ChangeLogTimerSettingDayOrWeekSelection {
            get {
                return ResourceManager.GetString("ChangeLogTimerSettingDayOrWeekSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The periodic of the timer &lt;b&gt;{0}&lt;/b&gt; was changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;.
        /// </summary>
        public static string ChangeLogTimerSettingDayPeriodicChanged {
            get {
                return ResourceManager.GetString("ChangeLogTimerSettingDayPeriodicChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The offset of the timer &lt;b&gt;{0}&lt;/b&gt; to changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;..
        /// </summary>
        public static string ChangeLogTimerSettingEndOffsetChanged {
            get {
                return ResourceManager.GetString("ChangeLogTimerSettingEndOffsetChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The end time offset direction of the timer &lt;b&gt;{0}&lt;/b&gt; was changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;..
        /// </summary>
        public static string ChangeLogTimerSettingEndOffsetDirectionChanged {
            get {
                return ResourceManager.GetString("ChangeLogTimerSettingEndOffsetDirectionChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The end time of the timer &lt;b&gt;{0}&lt;/b&gt; was changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;.
        /// </summary>
        public static string ChangeLogTimerSettingEndTimeChanged {
            get {
                return ResourceManager.GetString("ChangeLogTimerSettingEndTimeChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The monthly day of the timer &lt;b&gt;{0}&lt;/b&gt; was changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;.
        /// </summary>
        public static string ChangeLogTimerSettingMonthlyDayChanged {
            get {
                return ResourceManager.GetString("ChangeLogTimerSettingMonthlyDayChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The monthly periodic of the timer &lt;b&gt;{0}&lt;/b&gt; was changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;.
        /// </summary>
        public static string ChangeLogTimerSettingMonthPeriodicChanged {
            get {
                return ResourceManager.GetString("ChangeLogTimerSettingMonthPeriodicChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The random function of &lt;b&gt;{0}&lt;/b&gt; was changed..
        /// </summary>
        public static string ChangeLogTimerSettingRandomTimeFunction {
            get {
                return ResourceManager.GetString("ChangeLogTimerSettingRandomTimeFunction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The recurrence status of the timer &lt;b&gt;{0}&lt;/b&gt; was changed.
        /// </summary>
        public static string ChangeLogTimerSettingRecurrenceEnabledChanged {
            get {
                return ResourceManager.GetString("ChangeLogTimerSettingRecurrenceEnabledChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The reset counter at earliest trigger time of the timer &lt;b&gt;{0}&lt;/b&gt; was changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;..
        /// </summary>
        public static string ChangeLogTimerSettingResetAtEarliest {
            get {
                return ResourceManager.GetString("ChangeLogTimerSettingResetAtEarliest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The reset counter at latest trigger time of the timer &lt;b&gt;{0}&lt;/b&gt; was changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;..
        /// </summary>
        public static string ChangeLogTimerSettingResetAtLatest {
            get {
                return ResourceManager.GetString("ChangeLogTimerSettingResetAtLatest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected recurrence of the timer &lt;b&gt;{0}&lt;/b&gt; was changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;.
        /// </summary>
        public static string ChangeLogTimerSettingSelectedRecurrenceChanged {
            get {
                return ResourceManager.GetString("ChangeLogTimerSettingSelectedRecurrenceChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected validity of the timer &lt;b&gt;{0}&lt;/b&gt; was changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;.
        /// </summary>
        public static string ChangeLogTimerSettingSelectedValidityChanged {
            get {
                return ResourceManager.GetString("ChangeLogTimerSettingSelectedValidityChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The offset of the starttime of the timer &lt;b&gt;{0}&lt;/b&gt; to changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;.
        /// </summary>
        public static string ChangeLogTimerSettingStartOffsetChanged {
            get {
                return ResourceManager.GetString("ChangeLogTimerSettingStartOffsetChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The starttime offset direction of the timer &lt;b&gt;{0}&lt;/b&gt; was changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;..
        /// </summary>
        public static string ChangeLogTimerSettingStartOffsetDirectionChanged {
            get {
                return ResourceManager.GetString("ChangeLogTimerSettingStartOffsetDirectionChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The starttime of the timer &lt;b&gt;{0}&lt;/b&gt; was changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;.
        /// </summary>
        public static string ChangeLogTimerSettingStartTimeChanged {
            get {
                return ResourceManager.GetString("ChangeLogTimerSettingStartTimeChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The timeinterval of the timer &lt;b&gt;{0}&lt;/b&gt; was changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;.
        /// </summary>
        public static string ChangeLogTimerSettingTimeIntervalChanged {
            get {
                return ResourceManager.GetString("ChangeLogTimerSettingTimeIntervalChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The date of the timer once trigger &lt;b&gt;{0}&lt;/b&gt; was changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;.
        /// </summary>
        public static string ChangeLogTimerSettingTimeOnceDateChanged {
            get {
                return ResourceManager.GetString("ChangeLogTimerSettingTimeOnceDateChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The type of the timer &lt;b&gt;{0}&lt;/b&gt; was changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;.
        /// </summary>
        public static string ChangeLogTimerSettingTypeChanged {
            get {
                return ResourceManager.GetString("ChangeLogTimerSettingTypeChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The validity begin of the timer &lt;b&gt;{0}&lt;/b&gt; to changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;..
        /// </summary>
        public static string ChangeLogTimerSettingValidityBeginChanged {
            get {
                return ResourceManager.GetString("ChangeLogTimerSettingValidityBeginChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The validity end of the timer &lt;b&gt;{0}&lt;/b&gt; to changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;..
        /// </summary>
        public static string ChangeLogTimerSettingValidityEndChanged {
            get {
                return ResourceManager.GetString("ChangeLogTimerSettingValidityEndChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The validity occurrences of the timer &lt;b&gt;{0}&lt;/b&gt; to changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;..
        /// </summary>
        public static string ChangeLogTimerSettingValidityOccurrencesChanged {
            get {
                return ResourceManager.GetString("ChangeLogTimerSettingValidityOccurrencesChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected weekday of the timer &lt;b&gt;{0}&lt;/b&gt; was changed..
        /// </summary>
        public static string ChangeLogTimerSettingWeekdaysChanged {
            get {
                return ResourceManager.GetString("ChangeLogTimerSettingWeekdaysChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The periodic of the timer &lt;b&gt;{0}&lt;/b&gt; has been changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;.
        /// </summary>
        public static string ChangeLogTimerSettingWeekPeriodicChanged {
            get {
                return ResourceManager.GetString("ChangeLogTimerSettingWeekPeriodicChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The yearly day of the timer &lt;b&gt;{0}&lt;/b&gt; was changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;.
        /// </summary>
        public static string ChangeLogTimerSettingYearlyDayChanged {
            get {
                return ResourceManager.GetString("ChangeLogTimerSettingYearlyDayChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The yearly month of the timer &lt;b&gt;{0}&lt;/b&gt; was changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;.
        /// </summary>
        public static string ChangeLogTimerSettingYearlyMonthChanged {
            get {
                return ResourceManager.GetString("ChangeLogTimerSettingYearlyMonthChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;b&gt;{0}&lt;/b&gt; was unpaired.
        /// </summary>
        public static string ChangeLogUnpairDevice {
            get {
                return ResourceManager.GetString("ChangeLogUnpairDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;b&gt;{0}&lt;/b&gt; was removed from the project.
        /// </summary>
        public static string ChangeLogUnpairedDeviceRemoved {
            get {
                return ResourceManager.GetString("ChangeLogUnpairedDeviceRemoved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The building parts selection of all &lt;b&gt;{0}&lt;/b&gt; elements has been changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;..
        /// </summary>
        public static string ChangeLogUpdateBuildingPartSelection {
            get {
                return ResourceManager.GetString("ChangeLogUpdateBuildingPartSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A &lt;b&gt;{0}&lt;/b&gt; has been updated..
        /// </summary>
        public static string ChangeLogUpdatedComponent {
            get {
                return ResourceManager.GetString("ChangeLogUpdatedComponent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The contact settings of the device &lt;b&gt;{0}&lt;/b&gt; were changed.
        /// </summary>
        public static string ChangeLogUpdatedContactSettings {
            get {
                return ResourceManager.GetString("ChangeLogUpdatedContactSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The &lt;b&gt;{0}&lt;/b&gt; function  has been updated..
        /// </summary>
        public static string ChangeLogUpdatedFunction {
            get {
                return ResourceManager.GetString("ChangeLogUpdatedFunction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The function channel assignment of &lt;b&gt;{0}&lt;/b&gt; was changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;.
        /// </summary>
        public static string ChangeLogUpdatedFunctionChannelAssignment {
            get {
                return ResourceManager.GetString("ChangeLogUpdatedFunctionChannelAssignment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The function data point of &lt;b&gt;{0}&lt;/b&gt; was changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;..
        /// </summary>
        public static string ChangeLogUpdatedFunctionDataPoint {
            get {
                return ResourceManager.GetString("ChangeLogUpdatedFunctionDataPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Modules contact mode got changed..
        /// </summary>
        public static string ChangeLogUpdateDoorModuleMode {
            get {
                return ResourceManager.GetString("ChangeLogUpdateDoorModuleMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The SensorVisualization of the element &lt;b&gt;{0}&lt;/b&gt; was changed..
        /// </summary>
        public static string ChangeLogUpdatedSensorVisualizationName {
            get {
                return ResourceManager.GetString("ChangeLogUpdatedSensorVisualizationName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The trade  &lt;b&gt;{0}&lt;/b&gt; has been updated..
        /// </summary>
        public static string ChangeLogUpdatedTrade {
            get {
                return ResourceManager.GetString("ChangeLogUpdatedTrade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The trade collection icons of the trade &lt;b&gt;{0}&lt;/b&gt; has been changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;..
        /// </summary>
        public static string ChangeLogUpdatedTradeCollectionIcon {
            get {
                return ResourceManager.GetString("ChangeLogUpdatedTradeCollectionIcon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The trade collection name of the trade &lt;b&gt;{0}&lt;/b&gt; has been changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;..
        /// </summary>
        public static string ChangeLogUpdatedTradeCollectionName {
            get {
                return ResourceManager.GetString("ChangeLogUpdatedTradeCollectionName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The trade icon of the element &lt;b&gt;{0}&lt;/b&gt; has been changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;..
        /// </summary>
        public static string ChangeLogUpdatedTradeIcon {
            get {
                return ResourceManager.GetString("ChangeLogUpdatedTradeIcon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The trade name of the element &lt;b&gt;{0}&lt;/b&gt; has been changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;..
        /// </summary>
        public static string ChangeLogUpdatedTradeName {
            get {
                return ResourceManager.GetString("ChangeLogUpdatedTradeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The HardwareId of the device &lt;b&gt;{0}&lt;/b&gt; was updated..
        /// </summary>
        public static string ChangeLogUpdateHardwareId {
            get {
                return ResourceManager.GetString("ChangeLogUpdateHardwareId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The icon of the element &lt;b&gt;{0}&lt;/b&gt; has been changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;..
        /// </summary>
        public static string ChangeLogUpdateIcon {
            get {
                return ResourceManager.GetString("ChangeLogUpdateIcon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Icons got changed..
        /// </summary>
        public static string ChangeLogUpdateIcons {
            get {
                return ResourceManager.GetString("ChangeLogUpdateIcons", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The alarm area arming state of the element &lt;b&gt;{0}&lt;/b&gt; has been changed from &lt;b&gt;{1}&lt;/b&gt; to &lt;b&gt;{2}&lt;/b&gt;..
        /// </summary>
        public static string ChangeLogUpdateStayArmed {
            get {
                return ResourceManager.GetString("ChangeLogUpdateStayArmed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The user &lt;b&gt;{0}&lt;/b&gt; with user ID &lt;b&gt;{1}&lt;/b&gt; has been updated..
        /// </summary>
        public static string ChangeLogUpdateUser {
            get {
                return ResourceManager.GetString("ChangeLogUpdateUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The alarm PIN of the user &lt;b&gt;{0}&lt;/b&gt; with user ID &lt;b&gt;{1}&lt;/b&gt; has been updated..
        /// </summary>
        public static string ChangeLogUpdateUserAlarmPin {
            get {
                return ResourceManager.GetString("ChangeLogUpdateUserAlarmPin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The user group  of the user &lt;b&gt;{0}&lt;/b&gt; with user ID &lt;b&gt;{1}&lt;/b&gt; has been changed from &lt;b&gt;{2}&lt;/b&gt; to &lt;b&gt;{3}&lt;/b&gt;..
        /// </summary>
        public static string ChangeLogUpdateUserGroup {
            get {
                return ResourceManager.GetString("ChangeLogUpdateUserGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The user name (visualization name) of the user &lt;b&gt;{0}&lt;/b&gt; with user ID &lt;b&gt;{1}&lt;/b&gt; has been changed from &lt;b&gt;{2}&lt;/b&gt; to &lt;b&gt;{3}&lt;/b&gt;.
        /// </summary>
        public static string ChangeLogUpdateUserLogicalName {
            get {
                return ResourceManager.GetString("ChangeLogUpdateUserLogicalName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The user name of the user &lt;b&gt;{0}&lt;/b&gt; with user ID &lt;b&gt;{1}&lt;/b&gt; was updated..
        /// </summary>
        public static string ChangeLogUpdateUserName {
            get {
                return ResourceManager.GetString("ChangeLogUpdateUserName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The user password of the user &lt;b&gt;{0}&lt;/b&gt; with user ID &lt;b&gt;{1}&lt;/b&gt; has been changed..
        /// </summary>
        public static string ChangeLogUpdateUserPassword {
            get {
                return ResourceManager.GetString("ChangeLogUpdateUserPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The user PIN of the user &lt;b&gt;{0}&lt;/b&gt; with user ID &lt;b&gt;{1}&lt;/b&gt; has been updated..
        /// </summary>
        public static string ChangeLogUpdateUserPin {
            get {
                return ResourceManager.GetString("ChangeLogUpdateUserPin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The RDC zone of the user &lt;b&gt;{0}&lt;/b&gt; with user ID &lt;b&gt;{1}&lt;/b&gt; has been updated..
        /// </summary>
        public static string ChangeLogUpdateZone {
            get {
                return ResourceManager.GetString("ChangeLogUpdateZone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The project password was used as the password for the device &lt;b&gt;{0}&lt;/b&gt;..
        /// </summary>
        public static string ChangeLogUseProjectPasswordAsDevicePassword {
            get {
                return ResourceManager.GetString("ChangeLogUseProjectPasswordAsDevicePassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device &lt;b&gt;{0}&lt;/b&gt; was &lt;b&gt;{1}&lt;/b&gt; user group &lt;b&gt;{2}&lt;/b&gt;..
        /// </summary>
        public static string ChangeLogUserGroupAssociationChanged {
            get {
                return ResourceManager.GetString("ChangeLogUserGroupAssociationChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The RDC was &lt;b&gt;disabled&lt;/b&gt; for &lt;b&gt;{0}&lt;/b&gt; user (ID &lt;b&gt;{1}&lt;/b&gt;)..
        /// </summary>
        public static string ChangeLogUserRemoteAccessDisabled {
            get {
                return ResourceManager.GetString("ChangeLogUserRemoteAccessDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The RDC was &lt;b&gt;enabled&lt;/b&gt; for &lt;b&gt;{0}&lt;/b&gt; user (ID &lt;b&gt;{1}&lt;/b&gt;)..
        /// </summary>
        public static string ChangeLogUserRemoteAccessEnabled {
            get {
                return ResourceManager.GetString("ChangeLogUserRemoteAccessEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The user &lt;b&gt;{0}&lt;/b&gt; with user ID &lt;b&gt;{1}&lt;/b&gt; updated the email address of the user to &lt;b&gt;{2}&lt;/b&gt;..
        /// </summary>
        public static string ChangeLogUserUpdatedEmailAddress {
            get {
                return ResourceManager.GetString("ChangeLogUserUpdatedEmailAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update firmware only on necessary..
        /// </summary>
        public static string ChangeLogValueFirmwareNecessaryUpdatesOnly {
            get {
                return ResourceManager.GetString("ChangeLogValueFirmwareNecessaryUpdatesOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update firmware restrictive on recommended..
        /// </summary>
        public static string ChangeLogValueFirmwareRecommendedUpdatesAlways {
            get {
                return ResourceManager.GetString("ChangeLogValueFirmwareRecommendedUpdatesAlways", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change password.
        /// </summary>
        public static string ChangePassword {
            get {
                return ResourceManager.GetString("ChangePassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change password.
        /// </summary>
        public static string ChangePasswordDialogTitle {
            get {
                return ResourceManager.GetString("ChangePasswordDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Channel.
        /// </summary>
        public static string Channel {
            get {
                return ResourceManager.GetString("Channel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Channel Error.
        /// </summary>
        public static string Channel_Error_Category {
            get {
                return ResourceManager.GetString("Channel_Error_Category", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error modifying channel &apos;{0}&apos;..
        /// </summary>
        public static string Channel_Error_Message {
            get {
                return ResourceManager.GetString("Channel_Error_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manuell....
        /// </summary>
        public static string ChannelAssigmentManualEntryName {
            get {
                return ResourceManager.GetString("ChannelAssigmentManualEntryName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allgemein.
        /// </summary>
        public static string ChannelListItemViewModelGroupNameGeneral {
            get {
                return ResourceManager.GetString("ChannelListItemViewModelGroupNameGeneral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Channel not valid.
        /// </summary>
        public static string ChannelModelRuleValidateMessage {
            get {
                return ResourceManager.GetString("ChannelModelRuleValidateMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The channel name should not be empty..
        /// </summary>
        public static string ChannelNameValidationNameEmpty {
            get {
                return ResourceManager.GetString("ChannelNameValidationNameEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The channel name contains invalid characters..
        /// </summary>
        public static string ChannelNameValidationNameInvalid {
            get {
                return ResourceManager.GetString("ChannelNameValidationNameInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Channel.
        /// </summary>
        public static string ChannelRef {
            get {
                return ResourceManager.GetString("ChannelRef", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Der Channel konnte nicht verbunden werden..
        /// </summary>
        public static string ChannelRefValidatorErrorMessage {
            get {
                return ResourceManager.GetString("ChannelRefValidatorErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The channel name already exists..
        /// </summary>
        public static string ChannelValidationNameAlreadyExists {
            get {
                return ResourceManager.GetString("ChannelValidationNameAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The channel name should not be empty..
        /// </summary>
        public static string ChannelValidationNameIsEmpty {
            get {
                return ResourceManager.GetString("ChannelValidationNameIsEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Channel View.
        /// </summary>
        public static string ChannelView {
            get {
                return ResourceManager.GetString("ChannelView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connections.
        /// </summary>
        public static string ChannelviewConnectionsHeaderText {
            get {
                return ResourceManager.GetString("ChannelviewConnectionsHeaderText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &apos;{0}&apos; (Id: {1}).
        /// </summary>
        public static string ChannelviewConnectionToChannelDisplayName {
            get {
                return ResourceManager.GetString("ChannelviewConnectionToChannelDisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a channel operation first..
        /// </summary>
        public static string ChannelviewSelectionNoConsumerAvailableMessage {
            get {
                return ResourceManager.GetString("ChannelviewSelectionNoConsumerAvailableMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a channel operation first..
        /// </summary>
        public static string ChannelviewSelectionNoOperationSelectedMessage {
            get {
                return ResourceManager.GetString("ChannelviewSelectionNoOperationSelectedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while clearing app data..
        /// </summary>
        public static string ClearAppDataErrorDetail {
            get {
                return ResourceManager.GetString("ClearAppDataErrorDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Climate.
        /// </summary>
        public static string Climate {
            get {
                return ResourceManager.GetString("Climate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No access to clipboard..
        /// </summary>
        public static string ClipboardAccessError {
            get {
                return ResourceManager.GetString("ClipboardAccessError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close.
        /// </summary>
        public static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close Dialog.
        /// </summary>
        public static string CloseDialog {
            get {
                return ResourceManager.GetString("CloseDialog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Would you like to close OBVOBEX?.
        /// </summary>
        public static string CloseDialogConfirm_CloseObvobex {
            get {
                return ResourceManager.GetString("CloseDialogConfirm_CloseObvobex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Would you like to close the project?.
        /// </summary>
        public static string CloseDialogConfirm_CloseProject {
            get {
                return ResourceManager.GetString("CloseDialogConfirm_CloseProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Would you like to restart OBVOBEX?.
        /// </summary>
        public static string CloseDialogConfirm_RestartObvobex {
            get {
                return ResourceManager.GetString("CloseDialogConfirm_RestartObvobex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Coffee-/Kitchenette.
        /// </summary>
        public static string CoffeeKitchen {
            get {
                return ResourceManager.GetString("CoffeeKitchen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Commercial room types.
        /// </summary>
        public static string CommercialRoomTypes {
            get {
                return ResourceManager.GetString("CommercialRoomTypes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Commissioning backup canceled..
        /// </summary>
        public static string CommissioningBackupCanceled {
            get {
                return ResourceManager.GetString("CommissioningBackupCanceled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Backup from {0}. Device hardware: version {1}, firmware {2}. Operating software: {3} version {4}..
        /// </summary>
        public static string CommissioningBackupNote {
            get {
                return ResourceManager.GetString("CommissioningBackupNote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Backup of the data of project {0} from {1}. Device hardware: version {2}, firmware {3}. Operating software: {4} version {5}..
        /// </summary>
        public static string CommissioningBackupNoteWithProjectName {
            get {
                return ResourceManager.GetString("CommissioningBackupNoteWithProjectName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while copy and paste data creation..
        /// </summary>
        public static string CommissioningDataCreatorErrorDetail {
            get {
                return ResourceManager.GetString("CommissioningDataCreatorErrorDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The version of the backup data is higher than that required by the device: Version {0}, firmware {1}, operating software: {2} version {3}..
        /// </summary>
        public static string CommissioningDowngradeNote {
            get {
                return ResourceManager.GetString("CommissioningDowngradeNote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurs during writing..
        /// </summary>
        public static string CommissioningErrorHint {
            get {
                return ResourceManager.GetString("CommissioningErrorHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error readout data..
        /// </summary>
        public static string CommissioningExceptionErrorMessage {
            get {
                return ResourceManager.GetString("CommissioningExceptionErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Commissioning.
        /// </summary>
        public static string CommissioningName {
            get {
                return ResourceManager.GetString("CommissioningName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The backup file is encrypted with a different password than the current project is configured with..
        /// </summary>
        public static string CommissioningPasswordWrong {
            get {
                return ResourceManager.GetString("CommissioningPasswordWrong", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while the device plug-in was creating a composite backup..
        /// </summary>
        public static string CommissioningPluginCompositeErrorDetail {
            get {
                return ResourceManager.GetString("CommissioningPluginCompositeErrorDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Errors occurred when writing the data. This does not necessarily mean that the device and the software cannot communicate again after the data transfer. This may also mean that errors were present at the start of the connection..
        /// </summary>
        public static string CommissioningValidationExceptionErrorMessage {
            get {
                return ResourceManager.GetString("CommissioningValidationExceptionErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Warning during writing..
        /// </summary>
        public static string CommissioningWarningHint {
            get {
                return ResourceManager.GetString("CommissioningWarningHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The device is currently occupied by a commissioning process that has not been completed..
        /// </summary>
        public static string CommissioningWorkInProgressButton {
            get {
                return ResourceManager.GetString("CommissioningWorkInProgressButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to When starting an Axiom Application File backup, the device must be prepared to function as a log client. A non-aborted commissioning process has been detected.
        ///Continuing commissioning with an Axiom Application File is not possible..
        /// </summary>
        public static string CommissioningWorkInProgressMessageDescription {
            get {
                return ResourceManager.GetString("CommissioningWorkInProgressMessageDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unfinished commissioning process found.
        /// </summary>
        public static string CommissioningWorkInProgressMessageTitle {
            get {
                return ResourceManager.GetString("CommissioningWorkInProgressMessageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Component.
        /// </summary>
        public static string Component {
            get {
                return ResourceManager.GetString("Component", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The connection failed..
        /// </summary>
        public static string ComponentConnectionConnectError {
            get {
                return ResourceManager.GetString("ComponentConnectionConnectError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while disconnecting..
        /// </summary>
        public static string ComponentConnectionDisconnectError {
            get {
                return ResourceManager.GetString("ComponentConnectionDisconnectError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bus address:.
        /// </summary>
        public static string ComponentConnectionInfoBusAddress {
            get {
                return ResourceManager.GetString("ComponentConnectionInfoBusAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Location name:.
        /// </summary>
        public static string ComponentConnectionInfoLocationName {
            get {
                return ResourceManager.GetString("ComponentConnectionInfoLocationName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device type:.
        /// </summary>
        public static string ComponentConnectionInfoProductName {
            get {
                return ResourceManager.GetString("ComponentConnectionInfoProductName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This device can have maximum {0} different controls..
        /// </summary>
        public static string ComponentRestrictionMaximumChannelsFailed {
            get {
                return ResourceManager.GetString("ComponentRestrictionMaximumChannelsFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This device can have maximum {0} eQ-3 Homemsatic (wireless) actuators/ sensors, which are wirelessly Paired..
        /// </summary>
        public static string ComponentRestrictionMaximumSubComponentsFailed {
            get {
                return ResourceManager.GetString("ComponentRestrictionMaximumSubComponentsFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The component {0} can do not has any plugin to handle it!.
        /// </summary>
        public static string ComponentsWithExtensionErrorMessage {
            get {
                return ResourceManager.GetString("ComponentsWithExtensionErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Office/conference.
        /// </summary>
        public static string ConferenceRoom {
            get {
                return ResourceManager.GetString("ConferenceRoom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred during data conversion from the resource to the current project. This may be a cause for malfunctions..
        /// </summary>
        public static string ConfigurationImportConversionFailed {
            get {
                return ResourceManager.GetString("ConfigurationImportConversionFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The project data could not be completely transferred. {0}
        ///{1}
        ///.
        /// </summary>
        public static string ConfigurationImportFailedByException {
            get {
                return ResourceManager.GetString("ConfigurationImportFailedByException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The project data could not be completely transferred..
        /// </summary>
        public static string ConfigurationImportFailedCanceledByDevice {
            get {
                return ResourceManager.GetString("ConfigurationImportFailedCanceledByDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The project data could not be completely transferred..
        /// </summary>
        public static string ConfigurationImportFailedCanceledByUser {
            get {
                return ResourceManager.GetString("ConfigurationImportFailedCanceledByUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred during data transfer. This may be a cause for malfunctions..
        /// </summary>
        public static string ConfigurationImportFailedGeneralNotify {
            get {
                return ResourceManager.GetString("ConfigurationImportFailedGeneralNotify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred during data preparation. This may be a cause for malfunctions..
        /// </summary>
        public static string ConfigurationImportFailedNotFound {
            get {
                return ResourceManager.GetString("ConfigurationImportFailedNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The device indicates during the data transfer that the transfer has failed. The project data on the device may be incomplete.
        ///{0}.
        /// </summary>
        public static string ConfigurationImportFailedOnDeviceCheck {
            get {
                return ResourceManager.GetString("ConfigurationImportFailedOnDeviceCheck", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Project data transfer was successful..
        /// </summary>
        public static string ConfigurationImportSuccessfull {
            get {
                return ResourceManager.GetString("ConfigurationImportSuccessfull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The configuration is locked and you can only read it..
        /// </summary>
        public static string ConfigurationLocked {
            get {
                return ResourceManager.GetString("ConfigurationLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Process status: {0} / {1}.
        /// </summary>
        public static string ConfigurationProcessState {
            get {
                return ResourceManager.GetString("ConfigurationProcessState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Process status unkown.
        /// </summary>
        public static string ConfigurationProcessStateUnknown {
            get {
                return ResourceManager.GetString("ConfigurationProcessStateUnknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This is going to take about {0:D2}:{1:D2} minutes to complete..
        /// </summary>
        public static string ConfigurationTimeEstimate {
            get {
                return ResourceManager.GetString("ConfigurationTimeEstimate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configure remote connection.
        /// </summary>
        public static string ConfigureRemoteConnection {
            get {
                return ResourceManager.GetString("ConfigureRemoteConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configure security view.
        /// </summary>
        public static string ConfigureSecurityView {
            get {
                return ResourceManager.GetString("ConfigureSecurityView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firmware update.
        /// </summary>
        public static string ConnectionFirmwareUpdate {
            get {
                return ResourceManager.GetString("ConnectionFirmwareUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Busy.
        /// </summary>
        public static string ConnectionStateBusy {
            get {
                return ResourceManager.GetString("ConnectionStateBusy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Commissioning.
        /// </summary>
        public static string ConnectionStateCommissioning {
            get {
                return ResourceManager.GetString("ConnectionStateCommissioning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connection is established.
        /// </summary>
        public static string ConnectionStateConnectionEstablished {
            get {
                return ResourceManager.GetString("ConnectionStateConnectionEstablished", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Discovered.
        /// </summary>
        public static string ConnectionStateDiscovered {
            get {
                return ResourceManager.GetString("ConnectionStateDiscovered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Offline.
        /// </summary>
        public static string ConnectionStateOffline {
            get {
                return ResourceManager.GetString("ConnectionStateOffline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Searching.
        /// </summary>
        public static string ConnectionStateSearching {
            get {
                return ResourceManager.GetString("ConnectionStateSearching", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not logged in.
        /// </summary>
        public static string ConnectionStateUnAuthorized {
            get {
                return ResourceManager.GetString("ConnectionStateUnAuthorized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tür/Toranlage.
        /// </summary>
        public static string Contact {
            get {
                return ResourceManager.GetString("Contact", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Control.
        /// </summary>
        public static string Control {
            get {
                return ResourceManager.GetString("Control", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Technikraum.
        /// </summary>
        public static string ControlCabinet {
            get {
                return ResourceManager.GetString("ControlCabinet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Steuereinheit.
        /// </summary>
        public static string ControlUnit {
            get {
                return ResourceManager.GetString("ControlUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy and paste result.
        /// </summary>
        public static string CopyPasteResult {
            get {
                return ResourceManager.GetString("CopyPasteResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Corridor.
        /// </summary>
        public static string Corridor {
            get {
                return ResourceManager.GetString("Corridor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The alarm component {0} could not be added to the existing {1}.
        /// </summary>
        public static string CouldNotAddAlarmComponent {
            get {
                return ResourceManager.GetString("CouldNotAddAlarmComponent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The component {0} could not be added to the existing {1}.
        /// </summary>
        public static string CouldNotAddComponent {
            get {
                return ResourceManager.GetString("CouldNotAddComponent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The function {0} contains unsupported channels and could not be added to {1}.
        /// </summary>
        public static string CouldNotAddFunction {
            get {
                return ResourceManager.GetString("CouldNotAddFunction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected devices/functions could not be added..
        /// </summary>
        public static string CouldNotAddToMultipleDevices {
            get {
                return ResourceManager.GetString("CouldNotAddToMultipleDevices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The user manual could not be opened: {0}.
        /// </summary>
        public static string CouldNotStartBrowserForHelp {
            get {
                return ResourceManager.GetString("CouldNotStartBrowserForHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sun protection.
        /// </summary>
        public static string Covering {
            get {
                return ResourceManager.GetString("Covering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Channel.
        /// </summary>
        public static string CreateChannel {
            get {
                return ResourceManager.GetString("CreateChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The default configuration could not be generated. The device may be faulty..
        ///
        ///Error message: {0}.
        /// </summary>
        public static string CreateDeviceErrorWithMessage {
            get {
                return ResourceManager.GetString("CreateDeviceErrorWithMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A function timer must have a list of timer settings. Otherwise it would not do anything and instead just waste memory..
        /// </summary>
        public static string CreateFunctionTimer {
            get {
                return ResourceManager.GetString("CreateFunctionTimer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Module settings must have a value..
        /// </summary>
        public static string CreateModuleSettings {
            get {
                return ResourceManager.GetString("CreateModuleSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create new password.
        /// </summary>
        public static string CreateNewPassword {
            get {
                return ResourceManager.GetString("CreateNewPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A scene configuration must have a mandatory scene set with at least one scene recall. Otherwise it would not do anything and instead just waste memory..
        /// </summary>
        public static string CreateSceneConfiguration {
            get {
                return ResourceManager.GetString("CreateSceneConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A scene set must contain at least one scene recall. Otherwise it would not do anything and instead just waste memory..
        /// </summary>
        public static string CreateSceneSet {
            get {
                return ResourceManager.GetString("CreateSceneSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A switch time must at least have a valid clock time. Otherwise it would not do anything and instead just waste memory..
        /// </summary>
        public static string CreateSwitchTime {
            get {
                return ResourceManager.GetString("CreateSwitchTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A switch time set must contain at least one switch time. Otherwise it would not do anything and instead just waste memory..
        /// </summary>
        public static string CreateSwitchTimeSet {
            get {
                return ResourceManager.GetString("CreateSwitchTimeSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A time configuration must have a mandatory switch time set. Otherwise it would not do anything and instead just waste memory..
        /// </summary>
        public static string CreateTimeConfiguration {
            get {
                return ResourceManager.GetString("CreateTimeConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Timer.
        /// </summary>
        public static string CreateTimer {
            get {
                return ResourceManager.GetString("CreateTimer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configuration could not be created.
        ///{0}.
        /// </summary>
        public static string CreatingDeviceSettingsFailedHeader {
            get {
                return ResourceManager.GetString("CreatingDeviceSettingsFailedHeader", resourceCulture);
            }
        }
        
        public static string CreatingDeviceSettingsFailedMessage {
            get {
                return ResourceManager.GetString("CreatingDeviceSettingsFailedMessage", resourceCulture);
            }
        }
    }
}
