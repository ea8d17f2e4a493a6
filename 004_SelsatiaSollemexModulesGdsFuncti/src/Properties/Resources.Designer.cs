namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Properties {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Selsatia.Sollemex.Modules.GdsFunctionalChannels.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Add Data Points Skipped {0}.
        /// </summary>
        public static string AddDataPointsSkipped {
            get {
                return ResourceManager.GetString("AddDataPointsSkipped", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Data Point Title.
        /// </summary>
        public static string DataPointTitle {
            get {
                return ResourceManager.GetString("DataPointTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Data Point Title Scenes.
        /// </summary>
        public static string DataPointTitleScenes {
            get {
                return ResourceManager.GetString("DataPointTitleScenes", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Day Or Day Of Week Label Day.
        /// </summary>
        public static string DayOrDayOfWeekLabelDay {
            get {
                return ResourceManager.GetString("DayOrDayOfWeekLabelDay", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Day Or Day Of Week Label Day Of Week.
        /// </summary>
        public static string DayOrDayOfWeekLabelDayOfWeek {
            get {
                return ResourceManager.GetString("DayOrDayOfWeekLabelDayOfWeek", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Functional Channels Scene Tile Description.
        /// </summary>
        public static string FunctionalChannelsSceneTileDescription {
            get {
                return ResourceManager.GetString("FunctionalChannelsSceneTileDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Functional Channels Scene Tile Name.
        /// </summary>
        public static string FunctionalChannelsSceneTileName {
            get {
                return ResourceManager.GetString("FunctionalChannelsSceneTileName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Functional Channels Timer Tile Description.
        /// </summary>
        public static string FunctionalChannelsTimerTileDescription {
            get {
                return ResourceManager.GetString("FunctionalChannelsTimerTileDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Functional Channels Timer Tile Name.
        /// </summary>
        public static string FunctionalChannelsTimerTileName {
            get {
                return ResourceManager.GetString("FunctionalChannelsTimerTileName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Gds Object Moved To Device.
        /// </summary>
        public static string GdsObjectMovedToDevice {
            get {
                return ResourceManager.GetString("GdsObjectMovedToDevice", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Interval Time Text.
        /// </summary>
        public static string IntervalTimeText {
            get {
                return ResourceManager.GetString("IntervalTimeText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No Channel Left.
        /// </summary>
        public static string NoChannelLeft {
            get {
                return ResourceManager.GetString("NoChannelLeft", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Renamed.
        /// </summary>
        public static string Renamed {
            get {
                return ResourceManager.GetString("Renamed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Report Datapoint Bool Value False.
        /// </summary>
        public static string ReportDatapointBoolValueFalse {
            get {
                return ResourceManager.GetString("ReportDatapointBoolValueFalse", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Report Datapoint Bool Value True.
        /// </summary>
        public static string ReportDatapointBoolValueTrue {
            get {
                return ResourceManager.GetString("ReportDatapointBoolValueTrue", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scene Added To Scene Set.
        /// </summary>
        public static string SceneAddedToSceneSet {
            get {
                return ResourceManager.GetString("SceneAddedToSceneSet", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scene Set Added.
        /// </summary>
        public static string SceneSetAdded {
            get {
                return ResourceManager.GetString("SceneSetAdded", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scene Set Channel Has Been Deleted.
        /// </summary>
        public static string SceneSetChannelHasBeenDeleted {
            get {
                return ResourceManager.GetString("SceneSetChannelHasBeenDeleted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scene Set Renamed.
        /// </summary>
        public static string SceneSetRenamed {
            get {
                return ResourceManager.GetString("SceneSetRenamed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scene Setting Has Been Deleted.
        /// </summary>
        public static string SceneSettingHasBeenDeleted {
            get {
                return ResourceManager.GetString("SceneSettingHasBeenDeleted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scenes Settings Name.
        /// </summary>
        public static string ScenesSettingsName {
            get {
                return ResourceManager.GetString("ScenesSettingsName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Switch Time Added.
        /// </summary>
        public static string SwitchTimeAdded {
            get {
                return ResourceManager.GetString("SwitchTimeAdded", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Switch Time Has Been Deleted.
        /// </summary>
        public static string SwitchTimeHasBeenDeleted {
            get {
                return ResourceManager.GetString("SwitchTimeHasBeenDeleted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Switch Time Set Added.
        /// </summary>
        public static string SwitchTimeSetAdded {
            get {
                return ResourceManager.GetString("SwitchTimeSetAdded", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Switch Time Set Has Been Deleted.
        /// </summary>
        public static string SwitchTimeSetHasBeenDeleted {
            get {
                return ResourceManager.GetString("SwitchTimeSetHasBeenDeleted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Switch Time Set Was Saved.
        /// </summary>
        public static string SwitchTimeSetWasSaved {
            get {
                return ResourceManager.GetString("SwitchTimeSetWasSaved", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Switch Time Was Saved.
        /// </summary>
        public static string SwitchTimeWasSaved {
            get {
                return ResourceManager.GetString("SwitchTimeWasSaved", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Added.
        /// </summary>
        public static string TimerAdded {
            get {
                return ResourceManager.GetString("TimerAdded", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Configuration Time At.
        /// </summary>
        public static string TimerConfigurationTimeAt {
            get {
                return ResourceManager.GetString("TimerConfigurationTimeAt", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Configuration Time From.
        /// </summary>
        public static string TimerConfigurationTimeFrom {
            get {
                return ResourceManager.GetString("TimerConfigurationTimeFrom", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Has Been Deleted.
        /// </summary>
        public static string TimerHasBeenDeleted {
            get {
                return ResourceManager.GetString("TimerHasBeenDeleted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Recurrence Day.
        /// </summary>
        public static string TimerInfoRecurrenceDay {
            get {
                return ResourceManager.GetString("TimerInfoRecurrenceDay", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Recurrence Day Periodic {0}.
        /// </summary>
        public static string TimerInfoRecurrenceDayPeriodic {
            get {
                return ResourceManager.GetString("TimerInfoRecurrenceDayPeriodic", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Recurrence Month Day {0}.
        /// </summary>
        public static string TimerInfoRecurrenceMonthDay {
            get {
                return ResourceManager.GetString("TimerInfoRecurrenceMonthDay", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Recurrence Month Day Periodic {0} {1}.
        /// </summary>
        public static string TimerInfoRecurrenceMonthDayPeriodic {
            get {
                return ResourceManager.GetString("TimerInfoRecurrenceMonthDayPeriodic", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Recurrence Month Week Day {0} {1}.
        /// </summary>
        public static string TimerInfoRecurrenceMonthWeekDay {
            get {
                return ResourceManager.GetString("TimerInfoRecurrenceMonthWeekDay", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Recurrence Month Week Day Periodic {0} {1} {2}.
        /// </summary>
        public static string TimerInfoRecurrenceMonthWeekDayPeriodic {
            get {
                return ResourceManager.GetString("TimerInfoRecurrenceMonthWeekDayPeriodic", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Recurrence Once {0}.
        /// </summary>
        public static string TimerInfoRecurrenceOnce {
            get {
                return ResourceManager.GetString("TimerInfoRecurrenceOnce", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Recurrence Periodic {0}.
        /// </summary>
        public static string TimerInfoRecurrencePeriodic {
            get {
                return ResourceManager.GetString("TimerInfoRecurrencePeriodic", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Recurrence Unknown.
        /// </summary>
        public static string TimerInfoRecurrenceUnknown {
            get {
                return ResourceManager.GetString("TimerInfoRecurrenceUnknown", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Recurrence Week {0}.
        /// </summary>
        public static string TimerInfoRecurrenceWeek {
            get {
                return ResourceManager.GetString("TimerInfoRecurrenceWeek", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Recurrence Week Periodic {0} {1}.
        /// </summary>
        public static string TimerInfoRecurrenceWeekPeriodic {
            get {
                return ResourceManager.GetString("TimerInfoRecurrenceWeekPeriodic", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Recurrence Year Day {0} {1}.
        /// </summary>
        public static string TimerInfoRecurrenceYearDay {
            get {
                return ResourceManager.GetString("TimerInfoRecurrenceYearDay", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Recurrence Year Week Day {0} {1} {2}.
        /// </summary>
        public static string TimerInfoRecurrenceYearWeekDay {
            get {
                return ResourceManager.GetString("TimerInfoRecurrenceYearWeekDay", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Timer Begin.
        /// </summary>
        public static string TimerInfoTimerBegin {
            get {
                return ResourceManager.GetString("TimerInfoTimerBegin", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Timer Disabled.
        /// </summary>
        public static string TimerInfoTimerDisabled {
            get {
                return ResourceManager.GetString("TimerInfoTimerDisabled", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Type All Day.
        /// </summary>
        public static string TimerInfoTypeAllDay {
            get {
                return ResourceManager.GetString("TimerInfoTypeAllDay", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Type Dawn.
        /// </summary>
        public static string TimerInfoTypeDawn {
            get {
                return ResourceManager.GetString("TimerInfoTypeDawn", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Type Dawn Till Dusk.
        /// </summary>
        public static string TimerInfoTypeDawnTillDusk {
            get {
                return ResourceManager.GetString("TimerInfoTypeDawnTillDusk", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Type Dawn Till Dusk No End Offset.
        /// </summary>
        public static string TimerInfoTypeDawnTillDuskNoEndOffset {
            get {
                return ResourceManager.GetString("TimerInfoTypeDawnTillDuskNoEndOffset", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Type Dawn Till Dusk No Offset.
        /// </summary>
        public static string TimerInfoTypeDawnTillDuskNoOffset {
            get {
                return ResourceManager.GetString("TimerInfoTypeDawnTillDuskNoOffset", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Type Dawn Till Dusk With After End Offset {0}.
        /// </summary>
        public static string TimerInfoTypeDawnTillDuskWithAfterEndOffset {
            get {
                return ResourceManager.GetString("TimerInfoTypeDawnTillDuskWithAfterEndOffset", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Type Dawn Till Dusk With After Offset {0}.
        /// </summary>
        public static string TimerInfoTypeDawnTillDuskWithAfterOffset {
            get {
                return ResourceManager.GetString("TimerInfoTypeDawnTillDuskWithAfterOffset", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Type Dawn Till Dusk With Before End Offset {0}.
        /// </summary>
        public static string TimerInfoTypeDawnTillDuskWithBeforeEndOffset {
            get {
                return ResourceManager.GetString("TimerInfoTypeDawnTillDuskWithBeforeEndOffset", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Type Dawn Till Dusk With Before Offset {0}.
        /// </summary>
        public static string TimerInfoTypeDawnTillDuskWithBeforeOffset {
            get {
                return ResourceManager.GetString("TimerInfoTypeDawnTillDuskWithBeforeOffset", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Type Dawn With After Offset {0}.
        /// </summary>
        public static string TimerInfoTypeDawnWithAfterOffset {
            get {
                return ResourceManager.GetString("TimerInfoTypeDawnWithAfterOffset", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Type Dawn With Before Offset {0}.
        /// </summary>
        public static string TimerInfoTypeDawnWithBeforeOffset {
            get {
                return ResourceManager.GetString("TimerInfoTypeDawnWithBeforeOffset", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Type Dusk.
        /// </summary>
        public static string TimerInfoTypeDusk {
            get {
                return ResourceManager.GetString("TimerInfoTypeDusk", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Type Dusk Till Dawn.
        /// </summary>
        public static string TimerInfoTypeDuskTillDawn {
            get {
                return ResourceManager.GetString("TimerInfoTypeDuskTillDawn", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Type Dusk Till Dawn No End Offset.
        /// </summary>
        public static string TimerInfoTypeDuskTillDawnNoEndOffset {
            get {
                return ResourceManager.GetString("TimerInfoTypeDuskTillDawnNoEndOffset", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Type Dusk Till Dawn No Offset.
        /// </summary>
        public static string TimerInfoTypeDuskTillDawnNoOffset {
            get {
                return ResourceManager.GetString("TimerInfoTypeDuskTillDawnNoOffset", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Type Dusk Till Dawn With After End Offset {0}.
        /// </summary>
        public static string TimerInfoTypeDuskTillDawnWithAfterEndOffset {
            get {
                return ResourceManager.GetString("TimerInfoTypeDuskTillDawnWithAfterEndOffset", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Type Dusk Till Dawn With After Offset {0}.
        /// </summary>
        public static string TimerInfoTypeDuskTillDawnWithAfterOffset {
            get {
                return ResourceManager.GetString("TimerInfoTypeDuskTillDawnWithAfterOffset", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Type Dusk Till Dawn With Before End Offset {0}.
        /// </summary>
        public static string TimerInfoTypeDuskTillDawnWithBeforeEndOffset {
            get {
                return ResourceManager.GetString("TimerInfoTypeDuskTillDawnWithBeforeEndOffset", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Type Dusk Till Dawn With Before Offset {0}.
        /// </summary>
        public static string TimerInfoTypeDuskTillDawnWithBeforeOffset {
            get {
                return ResourceManager.GetString("TimerInfoTypeDuskTillDawnWithBeforeOffset", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Type Dusk With After Offset {0}.
        /// </summary>
        public static string TimerInfoTypeDuskWithAfterOffset {
            get {
                return ResourceManager.GetString("TimerInfoTypeDuskWithAfterOffset", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Type Dusk With Before Offset {0}.
        /// </summary>
        public static string TimerInfoTypeDuskWithBeforeOffset {
            get {
                return ResourceManager.GetString("TimerInfoTypeDuskWithBeforeOffset", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Type Point In Time {0}.
        /// </summary>
        public static string TimerInfoTypePointInTime {
            get {
                return ResourceManager.GetString("TimerInfoTypePointInTime", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Type Time Range {0} {1}.
        /// </summary>
        public static string TimerInfoTypeTimeRange {
            get {
                return ResourceManager.GetString("TimerInfoTypeTimeRange", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Type Unknown.
        /// </summary>
        public static string TimerInfoTypeUnknown {
            get {
                return ResourceManager.GetString("TimerInfoTypeUnknown", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Validity Begin {0}.
        /// </summary>
        public static string TimerInfoValidityBegin {
            get {
                return ResourceManager.GetString("TimerInfoValidityBegin", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Validity Begin To End {0} {1}.
        /// </summary>
        public static string TimerInfoValidityBeginToEnd {
            get {
                return ResourceManager.GetString("TimerInfoValidityBeginToEnd", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Validity End {0}.
        /// </summary>
        public static string TimerInfoValidityEnd {
            get {
                return ResourceManager.GetString("TimerInfoValidityEnd", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Validity Occurrences {0}.
        /// </summary>
        public static string TimerInfoValidityOccurrences {
            get {
                return ResourceManager.GetString("TimerInfoValidityOccurrences", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Validity Unknown.
        /// </summary>
        public static string TimerInfoValidityUnknown {
            get {
                return ResourceManager.GetString("TimerInfoValidityUnknown", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Weekdays Listing And.
        /// </summary>
        public static string TimerInfoWeekdaysListingAnd {
            get {
                return ResourceManager.GetString("TimerInfoWeekdaysListingAnd", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Info Weekdays Separation.
        /// </summary>
        public static string TimerInfoWeekdaysSeparation {
            get {
                return ResourceManager.GetString("TimerInfoWeekdaysSeparation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Renamed.
        /// </summary>
        public static string TimerRenamed {
            get {
                return ResourceManager.GetString("TimerRenamed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Setting Added.
        /// </summary>
        public static string TimerSettingAdded {
            get {
                return ResourceManager.GetString("TimerSettingAdded", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Setting Has Been Deleted.
        /// </summary>
        public static string TimerSettingHasBeenDeleted {
            get {
                return ResourceManager.GetString("TimerSettingHasBeenDeleted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Settings Name.
        /// </summary>
        public static string TimerSettingsName {
            get {
                return ResourceManager.GetString("TimerSettingsName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer Was Saved.
        /// </summary>
        public static string TimerWasSaved {
            get {
                return ResourceManager.GetString("TimerWasSaved", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Trigger Data Point Title.
        /// </summary>
        public static string TriggerDataPointTitle {
            get {
                return ResourceManager.GetString("TriggerDataPointTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Validation Are Not Configured.
        /// </summary>
        public static string ValidationAreNotConfigured {
            get {
                return ResourceManager.GetString("ValidationAreNotConfigured", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Validation Project Settings Title.
        /// </summary>
        public static string ValidationProjectSettingsTitle {
            get {
                return ResourceManager.GetString("ValidationProjectSettingsTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Validation Validity Begin And End Date Error.
        /// </summary>
        public static string ValidationValidityBeginAndEndDateError {
            get {
                return ResourceManager.GetString("ValidationValidityBeginAndEndDateError", resourceCulture);
            }
        }
    }
}
