namespace Sollemex.GdsChannels.Properties {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um Änderungen hinzuzufügen oder zu entfernen, bearbeiten Sie die ResX-Datei und führen Sie ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Gibt die vom Team für diese Klasse zwischengespeicherte ResourceManager-Instanz zurück.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollemex.GdsChannels.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungssuchvorgänge, bei denen diese stark typisierte Ressourcenklasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string CreateEntity {
            get {
                return ResourceManager.GetString("CreateEntity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Datapoint added to SceneSet&quot; ähnlich sieht..
        /// </summary>
        internal static string DatapointAddedToSceneSet {
            get {
                return ResourceManager.GetString("DatapointAddedToSceneSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Datapoint added to timer&quot; ähnlich sieht..
        /// </summary>
        internal static string DatapointAddedToTimer {
            get {
                return ResourceManager.GetString("DatapointAddedToTimer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Datapoint deleted from SceneSet&quot; ähnlich sieht..
        /// </summary>
        internal static string DataPointDeletedFromSceneSet {
            get {
                return ResourceManager.GetString("DataPointDeletedFromSceneSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Datapoint deleted from timer&quot; ähnlich sieht..
        /// </summary>
        internal static string DataPointDeletedFromTimer {
            get {
                return ResourceManager.GetString("DataPointDeletedFromTimer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;{0} datapoints added to the SceneSet&quot; ähnlich sieht..
        /// </summary>
        internal static string DatapointsAddedToSceneSet {
            get {
                return ResourceManager.GetString("DatapointsAddedToSceneSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;{0} datapoints added to the timer&quot; ähnlich sieht..
        /// </summary>
        internal static string DatapointsAddedToTimer {
            get {
                return ResourceManager.GetString("DatapointsAddedToTimer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Datapoints deleted from SceneSet&quot; ähnlich sieht..
        /// </summary>
        internal static string DataPointsDeletedFromSceneSet {
            get {
                return ResourceManager.GetString("DataPointsDeletedFromSceneSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Datapoints deleted from timer&quot; ähnlich sieht..
        /// </summary>
        internal static string DataPointsDeletedFromTimer {
            get {
                return ResourceManager.GetString("DataPointsDeletedFromTimer", resourceCulture);
            }
        }
        
        internal static string DeleteEntity {
            get {
                return ResourceManager.GetString("DeleteEntity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Execute&quot; ähnlich sieht..
        /// </summary>
        internal static string ExecuteText {
            get {
                return ResourceManager.GetString("ExecuteText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Invalid intervall in minutes; valid range is 1 to 1092&quot; ähnlich sieht..
        /// </summary>
        internal static string InvalidIntervalTimeMessage {
            get {
                return ResourceManager.GetString("InvalidIntervalTimeMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Learn&quot; ähnlich sieht..
        /// </summary>
        internal static string LearnText {
            get {
                return ResourceManager.GetString("LearnText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Open&quot; ähnlich sieht..
        /// </summary>
        internal static string MenuOpenString {
            get {
                return ResourceManager.GetString("MenuOpenString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Repeat {0} times&quot; ähnlich sieht..
        /// </summary>
        internal static string RepeateCount {
            get {
                return ResourceManager.GetString("RepeateCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;on the {0}th of {1} in {2}.&quot; ähnlich sieht..
        /// </summary>
        internal static string RepeateDate {
            get {
                return ResourceManager.GetString("RepeateDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Never&quot; ähnlich sieht..
        /// </summary>
        internal static string RepeateNever {
            get {
                return ResourceManager.GetString("RepeateNever", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Channel:&quot; ähnlich sieht..
        /// </summary>
        internal static string ReportHeaderChannel {
            get {
                return ResourceManager.GetString("ReportHeaderChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Datapoints&quot; ähnlich sieht..
        /// </summary>
        internal static string ReportHeaderDataPoints {
            get {
                return ResourceManager.GetString("ReportHeaderDataPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Device:&quot; ähnlich sieht..
        /// </summary>
        internal static string ReportHeaderDevice {
            get {
                return ResourceManager.GetString("ReportHeaderDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;SceneSet Name&quot; ähnlich sieht..
        /// </summary>
        internal static string ReportHeaderSceneSetName {
            get {
                return ResourceManager.GetString("ReportHeaderSceneSetName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Trigger Datapoint&quot; ähnlich sieht..
        /// </summary>
        internal static string ReportHeaderTriggerDataPoint {
            get {
                return ResourceManager.GetString("ReportHeaderTriggerDataPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Scene added to SceneSet&quot; ähnlich sieht..
        /// </summary>
        internal static string SceneAddedToSceneSet {
            get {
                return ResourceManager.GetString("SceneAddedToSceneSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Datapoint&quot; ähnlich sieht..
        /// </summary>
        internal static string SceneDataPointHeader {
            get {
                return ResourceManager.GetString("SceneDataPointHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;The channel of the SceneSet doesn&apos;t exist any more.&quot; ähnlich sieht..
        /// </summary>
        internal static string SceneSet_ChannelDoesNotExist {
            get {
                return ResourceManager.GetString("SceneSet_ChannelDoesNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;{0} datapoints where not added to the SceneSet&quot; ähnlich sieht..
        /// </summary>
        internal static string SceneSetAddDataPointsFailed {
            get {
                return ResourceManager.GetString("SceneSetAddDataPointsFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;{0} datapoints where added now to the SceneSet&quot; ähnlich sieht..
        /// </summary>
        internal static string SceneSetAddDataPointsSkipped {
            get {
                return ResourceManager.GetString("SceneSetAddDataPointsSkipped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Channel changed from SceneSet&quot; ähnlich sieht..
        /// </summary>
        internal static string SceneSetChannelChanged {
            get {
                return ResourceManager.GetString("SceneSetChannelChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;SceneSets&quot; ähnlich sieht..
        /// </summary>
        internal static string SceneSetContainer {
            get {
                return ResourceManager.GetString("SceneSetContainer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;SceneSet was renamed to&quot; ähnlich sieht..
        /// </summary>
        internal static string SceneSetRenamed {
            get {
                return ResourceManager.GetString("SceneSetRenamed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Following datapoints where removed from Sceneset Triggers: {0}&quot; ähnlich sieht..
        /// </summary>
        internal static string SceneSets_DataPointsRemoved {
            get {
                return ResourceManager.GetString("SceneSets_DataPointsRemoved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Deleted the trigger datapoint&quot; ähnlich sieht..
        /// </summary>
        internal static string SceneSets_TriggerDataPointRemoved {
            get {
                return ResourceManager.GetString("SceneSets_TriggerDataPointRemoved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Channel Reports for scenes&quot; ähnlich sieht..
        /// </summary>
        internal static string ScenesReportHeader {
            get {
                return ResourceManager.GetString("ScenesReportHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Scene&quot; ähnlich sieht..
        /// </summary>
        internal static string SceneTileDescription {
            get {
                return ResourceManager.GetString("SceneTileDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;SceneSet&quot; ähnlich sieht..
        /// </summary>
        internal static string SceneTileName {
            get {
                return ResourceManager.GetString("SceneTileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;The channel of the Timer doesn&apos;t exist any more.&quot; ähnlich sieht..
        /// </summary>
        internal static string Timer_ChannelDoesNotExist {
            get {
                return ResourceManager.GetString("Timer_ChannelDoesNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Following datapoints where removed from Timer: {0}&quot; ähnlich sieht..
        /// </summary>
        internal static string Timer_DataPointRemoved {
            get {
                return ResourceManager.GetString("Timer_DataPointRemoved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Channel changed from timer&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerChannelChanged {
            get {
                return ResourceManager.GetString("TimerChannelChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Timers&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerContainer {
            get {
                return ResourceManager.GetString("TimerContainer", resourceCulture);
            }
        }
        
        internal static string TimerDataPointHeader {
            get {
                return ResourceManager.GetString("TimerDataPointHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Timer was renamed to&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerRenamed {
            get {
                return ResourceManager.GetString("TimerRenamed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Channel:&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerReportChannelNameHeader {
            get {
                return ResourceManager.GetString("TimerReportChannelNameHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;{0} days.&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerReportDaily {
            get {
                return ResourceManager.GetString("TimerReportDaily", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Name:&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerReportDataPointNameHeader {
            get {
                return ResourceManager.GetString("TimerReportDataPointNameHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Value:&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerReportDataPointValueHeader {
            get {
                return ResourceManager.GetString("TimerReportDataPointValueHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Device:&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerReportDeviceNameHeader {
            get {
                return ResourceManager.GetString("TimerReportDeviceNameHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;End time:&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerReportEndTimeHeader {
            get {
                return ResourceManager.GetString("TimerReportEndTimeHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Channel Reports for timers&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerReportHeader {
            get {
                return ResourceManager.GetString("TimerReportHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;{0} months.&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerReportMonthly {
            get {
                return ResourceManager.GetString("TimerReportMonthly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;of the month.&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerReportMonthlyDaySuffix {
            get {
                return ResourceManager.GetString("TimerReportMonthlyDaySuffix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;of the month.&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerReportMonthlyWeekDaySuffix {
            get {
                return ResourceManager.GetString("TimerReportMonthlyWeekDaySuffix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Once at&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerReportOnce {
            get {
                return ResourceManager.GetString("TimerReportOnce", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Recourence:&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerReportRecurrenceHeader {
            get {
                return ResourceManager.GetString("TimerReportRecurrenceHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;repeated.&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerReportRepeated {
            get {
                return ResourceManager.GetString("TimerReportRepeated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;dawn.&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerReportStartTimeDawn {
            get {
                return ResourceManager.GetString("TimerReportStartTimeDawn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;dusk.&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerReportStartTimeDusk {
            get {
                return ResourceManager.GetString("TimerReportStartTimeDusk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Start time:&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerReportStartTimeHeader {
            get {
                return ResourceManager.GetString("TimerReportStartTimeHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Timer Name:&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerReportTimerNameHeader {
            get {
                return ResourceManager.GetString("TimerReportTimerNameHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;until&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerReportUnlimited {
            get {
                return ResourceManager.GetString("TimerReportUnlimited", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;{0} weeks on {1}.&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerReportWeekly {
            get {
                return ResourceManager.GetString("TimerReportWeekly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;{0} years.&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerReportYearly {
            get {
                return ResourceManager.GetString("TimerReportYearly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;of {0}&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerReportYearlyDay {
            get {
                return ResourceManager.GetString("TimerReportYearlyDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;The {0} {1} of {2}&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerReportYearlyWeekDay {
            get {
                return ResourceManager.GetString("TimerReportYearlyWeekDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Channel Reports for timers&quot; ähnlich sieht..
        /// </summary>
        internal static string TimersReportHeader {
            get {
                return ResourceManager.GetString("TimersReportHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Timer&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerTileDescription {
            get {
                return ResourceManager.GetString("TimerTileDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Timer&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerTileName {
            get {
                return ResourceManager.GetString("TimerTileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Day&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerTypeDay {
            get {
                return ResourceManager.GetString("TimerTypeDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Interval&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerTypeInterval {
            get {
                return ResourceManager.GetString("TimerTypeInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Month&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerTypeMonth {
            get {
                return ResourceManager.GetString("TimerTypeMonth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Week&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerTypeWeek {
            get {
                return ResourceManager.GetString("TimerTypeWeek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Year&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerTypeYear {
            get {
                return ResourceManager.GetString("TimerTypeYear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Datapoint {0} has an invalid value. Please enter a value.&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerValidationDataPointInvalidValue {
            get {
                return ResourceManager.GetString("TimerValidationDataPointInvalidValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Datapoint {0} has NO value. Please enter a value.&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerValidationDataPointWithOutValue {
            get {
                return ResourceManager.GetString("TimerValidationDataPointWithOutValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;There are no datapoints in this timer. Please add some. &quot; ähnlich sieht..
        /// </summary>
        internal static string TimerValidationNoDataPoints {
            get {
                return ResourceManager.GetString("TimerValidationNoDataPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Timer {0} was saved.&quot; ähnlich sieht..
        /// </summary>
        internal static string TimerWasSaved {
            get {
                return ResourceManager.GetString("TimerWasSaved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Tag changed on DataPoints&quot; ähnlich sieht..
        /// </summary>
        internal static string TriggerDatepointHasChanged {
            get {
                return ResourceManager.GetString("TriggerDatepointHasChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Scene&quot; ähnlich sieht..
        /// </summary>
        internal static string UniqueNameBaseScenes {
            get {
                return ResourceManager.GetString("UniqueNameBaseScenes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Timer&quot; ähnlich sieht..
        /// </summary>
        internal static string UniqueNameBaseTimer {
            get {
                return ResourceManager.GetString("UniqueNameBaseTimer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;End Time must be greater than Start Time.&quot; ähnlich sieht..
        /// </summary>
        internal static string ValidationEndDateError {
            get {
                return ResourceManager.GetString("ValidationEndDateError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;There is an entry without datapoint in Scene {0}. Please add a datapoints to the entry or delete the entry.&quot; ähnlich sieht..
        /// </summary>
        internal static string ValidationEntryWithoutDataPoint {
            get {
                return ResourceManager.GetString("ValidationEntryWithoutDataPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Only allowed for numeric.&quot; ähnlich sieht..
        /// </summary>
        internal static string ValidationErrorFormatExceptionNumeric {
            get {
                return ResourceManager.GetString("ValidationErrorFormatExceptionNumeric", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Datapoint {0} has an invalid value. Please enter a value.&quot; ähnlich sieht..
        /// </summary>
        internal static string ValidationInvalidValue {
            get {
                return ResourceManager.GetString("ValidationInvalidValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;There are no datapoints in this SceneSet. Please add some.&quot; ähnlich sieht..
        /// </summary>
        internal static string ValidationNoDataPoints {
            get {
                return ResourceManager.GetString("ValidationNoDataPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;There are no scenes in this SceneSet. Please add some. &quot; ähnlich sieht..
        /// </summary>
        internal static string ValidationNoScenes {
            get {
                return ResourceManager.GetString("ValidationNoScenes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;No trigger datapoint defined in SceneSet {0}. Please add a trigger.&quot; ähnlich sieht..
        /// </summary>
        internal static string ValidationNoTriggerDataPoint {
            get {
                return ResourceManager.GetString("ValidationNoTriggerDataPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;There is an scene entry without value in Scene {0}. Please add a value or delete the datapoint.&quot; ähnlich sieht..
        /// </summary>
        internal static string ValidationNoValueInEntry {
            get {
                return ResourceManager.GetString("ValidationNoValueInEntry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Only one SceneSet is allowed.&quot; ähnlich sieht..
        /// </summary>
        internal static string ValidationTwoManySceneSets {
            get {
                return ResourceManager.GetString("ValidationTwoManySceneSets", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Only one Timer is allowed.&quot; ähnlich sieht..
        /// </summary>
        internal static string ValidationTwoManyTimer {
            get {
                return ResourceManager.GetString("ValidationTwoManyTimer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Fr&quot; ähnlich sieht..
        /// </summary>
        internal static string WeekDayAbbreviationFriday {
            get {
                return ResourceManager.GetString("WeekDayAbbreviationFriday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Mon&quot; ähnlich sieht..
        /// </summary>
        internal static string WeekDayAbbreviationMonday {
            get {
                return ResourceManager.GetString("WeekDayAbbreviationMonday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Sa&quot; ähnlich sieht..
        /// </summary>
        internal static string WeekDayAbbreviationSaturday {
            get {
                return ResourceManager.GetString("WeekDayAbbreviationSaturday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Su&quot; ähnlich sieht..
        /// </summary>
        internal static string WeekDayAbbreviationSunday {
            get {
                return ResourceManager.GetString("WeekDayAbbreviationSunday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Thu&quot; ähnlich sieht..
        /// </summary>
        internal static string WeekDayAbbreviationThursday {
            get {
                return ResourceManager.GetString("WeekDayAbbreviationThursday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Tue&quot; ähnlich sieht..
        /// </summary>
        internal static string WeekDayAbbreviationTuesday {
            get {
                return ResourceManager.GetString("WeekDayAbbreviationTuesday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Wed&quot; ähnlich sieht..
        /// </summary>
        internal static string WeekDayAbbreviationWednesday {
            get {
                return ResourceManager.GetString("WeekDayAbbreviationWednesday", resourceCulture);
            }
        }
    }
}
