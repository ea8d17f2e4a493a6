/*
 * Collects the literal attribute and element names of the As2Config format, so that code can look
 * fields up by named constant rather than repeated strings. Names are grouped by prefix: user
 * rights, inputs and outputs, security areas, global options with their GSM, PSTN and vital alarm
 * settings, component types, events, reporting groups and weekly time slots. Several constants
 * share a value, so one literal can be reached under more than one name.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.As2Config
{
    /// <summary>
    /// Holds only public const strings, which the compiler copies into each caller, so a changed
    /// value takes effect in other assemblies only after they are rebuilt.
    /// </summary>
    public class As2ConfigFieldNames
    {
        /// <summary>
        /// User-level attribute names for a user's type and the arm, disarm and acknowledge
        /// permissions.
        /// </summary>
        public const string UserTypeAttributeName = "UserType";
        public const string CanArmAttributeName = "CanArm";
        public const string CanDisarmAttributeName = "CanDisarm";
        public const string CanDisarmonlyAfterAlarmAttributeName = "CanDisarmOnlyAfterAlarm";
        public const string CanAcknowledgeInfoAttributeName = "CanAcknowledgeInfo";
        public const string CanAcknowledgeCriticalInfoAttributeName = "CanAcknowledgeCriticalInfo";
        public const string IdAttributeName = "Id";
        public const string RefIdAttributeName = "RefId";
        public const string Translation = "Translation";
        public const string NameAttributeName = "Name";
        public const string UniqueIdAttributeName = "UniqueId";
        public const string UserCodeAttributeName = "UserCode";
        /// <summary>
        /// Output and Input are the only constants named as element names; the rest are named as
        /// attributes or carry no suffix.
        /// </summary>
        public const string OutputComponentElementName = "Output";
        public const string InputComponentElementName = "Input";
        public const string InputAssignedAlarmEvent = "AssignedAlarmEvent";
        /// <summary>
        /// Has the same value as ComponentsIsNormalyClosed, so both names match one attribute
        /// spelling.
        /// </summary>
        public const string OutputIsNormalyClosed = "IsNormalyClosed";
        public const string OutputIsGlobal = "IsGlobal";
        public const string OutputIsDurationLimited = "IsDurationLimited";
        public const string OutputDurationTime = "DurationTime";
        /// <summary>
        /// Security area flags and timing. The literal text is matched as written, so renaming a
        /// constant is harmless but editing its value changes which field is found.
        /// </summary>
        public const string SecurityAreaIsVitalAlarmCodeEnabled = "IsVitalAlarmCodeEnabled";
        public const string SecurityAreaIsFireAlarmCodeEnabled = "IsFireAlarmCodeEnabled";
        public const string SecurityAreaIsPanicAlarmCodeEnabled = "IsPanicAlarmCodeEnabled";
        public const string SecurityAreaIsMedicalAlarmCodeEnabled = "IsMedicalAlarmCodeEnabled";
        public const string SecurityAreaTwoTriggerDetectionTimeFrame = "TwoTriggerDetectionTimeFrame";
        public const string SecurityAreaIsAwayArmingByKefobEnabled = "IsAwayArmingByKefobEnabled";
        public const string SecurityAreaArmingPriority = "ArmingPriority";
        /// <summary>
        /// Global options start here and run through the PSTN and vital alarm time slot names.
        /// </summary>
        public const string GlobalOptionsSystemLanguage = "SystemLanguage";
        public const string GlobalOptionsIsVDSConform = "IsVDSConform";
        public const string GlobalOptionsIsBypassEnabled = "IsBypassEnabled";
        public const string GlobalOptionsIsBypassForCommChnlEnabled = "IsBypassForCommChnlEnabled";
        public const string GlobalOptionsIsFlashNotificationEnabled = "IsFlashNotificationEnabled";
        public const string GlobalOptionsAcousticalAlarmingDurationOutdSiren = "AcousticalAlarmingDurationOutdSiren";
        public const string GlobalOptionsAcousticalAlarmingDurationIndoorSiren = "AcousticalAlarmingDurationIndoorSiren";
        public const string GlobalOptionsOpticalAlarmingDurationOutdSiren = "OpticalAlarmingDurationOutdSiren";
        /// <summary>
        /// CodeLength, then the names of the four special alarm codes: panic, fire, medical and
        /// vital.
        /// </summary>
        public const string GlobalOptionsCodeLength = "CodeLength";
        public const string GlobalOptionsPanicCode = "PanicCode";
        public const string GlobalOptionsFireCode = "FireCode";
        public const string GlobalOptionsMedicalCode = "MedicalCode";
        public const string GlobalOptionsVitalCode = "VitalCode";
        public const string GlobalOptionsIsTimeDateSettingManual = "IsTimeDateSettingManual";
        public const string GlobalOptionsIsTimeDisplayFormat24 = "IsTimeDisplayFormat24";
        public const string GlobalOptionsDateDisplayFormat = "DateDisplayFormat";
        public const string GlobalOptionsNumOfWrongCodeEntries = "NumOfWrongCodeEntries";
        public const string GlobalOptionsMainPowerFailureNotificationDelay = "MainPowerFailureNotificationDelay";
        public const string GlobalOptionsFwdToOtherSALoudnessType = "FwdToOtherSALoudnessType";
        public const string GlobalOptionsServiceInfo = "ServiceInfo";
        public const string GlobalOptionsNextServiceDate = "NextServiceDate";
        public const string GlobalOptionsUseRussianISMRegulations = "UseRussianISMRegulations";
        public const string GlobalOptionsSupervisionTimeout = "SupervisionTimeout";
        public const string GlobalOptionsIsEnabled = "IsEnabled";
        /// <summary>
        /// Has the same value as GlobalOptionsPSTNSettingsExternalCallPrefix, so the two constants
        /// are interchangeable wherever a string comparison is made.
        /// </summary>
        public const string GlobalOptionsPTNSettingsExternalCallPrefix = "ExternalCallPrefix";
        public const string GlobalOptionsETHSettings = "ETHSettings";
        /// <summary>
        /// GSM setting names follow; SIM_PIN is the only one in this group with an underscore, so
        /// lookups must use it exactly so.
        /// </summary>
        public const string GlobalOptionsGSMSettingsVoiceEnabled = "IsVoiceEnabled";
        public const string GlobalOptionsGSMSettingsSMSEnabled = "IsSMSEnabled";
        public const string GlobalOptionsGSMSettingsDataEnable = "DataEnable";
        public const string GlobalOptionsGSMSettingsSimPin = "SIM_PIN";
        public const string GlobalOptionsGSMSettings = "GSMSettings";
        public const string GlobalOptionsGSMSettingsAPN = "APN";
        public const string GlobalOptionsGSMSettingsProxy = "Proxy";
        public const string GlobalOptionsGSMSettingsPort = "Port";
        public const string GlobalOptionsGSMSettingsUsername = "Username";
        public const string GlobalOptionsGSMSettingsPassword = "Password";
        public const string GlobalOptionsGSMSettingsServer = "Server";
        public const string GlobalOptionsGSMSettingsMCC = "MCC";
        public const string GlobalOptionsGSMSettingsMNC = "MNC";
        public const string GlobalOptionsGSMSettingsAPNProtocol = "APNProtocol";
        /// <summary>
        /// One name covers both address and port, unlike the separate Proxy and Port names above.
        /// </summary>
        public const string GlobalOptionsGSMSettingsIPAdressAndPort = "IPAdressAndPort";
        public const string GlobalOptionsPSTNSettings = "PSTNSettings";
        public const string GlobalOptionsPSTNSettingsExternalCallPrefix = "ExternalCallPrefix";
        /// <summary>
        /// Vital alarm time slots have three from/to pairs; the first two pairs share values with
        /// TimeSlotTimeFrom1 through TimeSlotTimeTo2 below.
        /// </summary>
        public const string GlobalOptionsVitalAlarmTimeSlots = "VitalAlarmTimeSlots";
        public const string GlobalOptionsVitalAlarmTimeSlotsTimeFrom1 = "TimeFrom_1";
        public const string GlobalOptionsVitalAlarmTimeSlotsTimeTo1 = "TimeTo_1";
        public const string GlobalOptionsVitalAlarmTimeSlotsTimeFrom2 = "TimeFrom_2";
        public const string GlobalOptionsVitalAlarmTimeSlotsTimeTo2 = "TimeTo_2";
        public const string GlobalOptionsVitalAlarmTimeSlotsTimeFrom3 = "TimeFrom_3";
        public const string GlobalOptionsVitalAlarmTimeSlotsTimeTo3 = "TimeTo_3";
        /// <summary>
        /// Component-level attribute names, followed by type and per-device options for detectors,
        /// sirens and keypads.
        /// </summary>
        public const string ComponentsUseForStayArmedMode = "UseForStayArmedMode";
        public const string ComponentsProfile = "Profile";
        public const string ComponentsIsNormalyClosed = "IsNormalyClosed";
        public const string ComponentsIsACPowered = "IsACPowered";
        /// <summary>
        /// Type is a generic name, distinct from UserType and ReportingGroupType.
        /// </summary>
        public const string TypeAttributeName = "Type";
        public const string PIRPetImmunity = "PetImmunity";
        public const string PIRCamProfile = "CamProfile";
        public const string SirenActionOnArming = "ActionOnArming";
        public const string SirenActionOnDisarming = "ActionOnDisarming";
        public const string SirenLoudness = "Loudness";
        public const string KeypadDoorModuleMode = "DoorModuleMode";
        public const string ComponentsEnableInternal = "EnableInternal";
        public const string ComponentsEnableExternal = "EnableExternal";
        /// <summary>
        /// Event attribute names: which sirens sound, the event type, the area state, and the lists
        /// of reporting groups and outputs assigned to the event.
        /// </summary>
        public const string EventUseOutdoorSiren = "UseOutdoorSiren";
        public const string EventUseIndoorSiren = "UseIndoorSiren";
        public const string EventEventType = "EventType";
        public const string EventAreaState = "AreaState";
        public const string EventAssignedReportingGroups = "AssignedReportingGroups";
        public const string EventAssignedOutputs = "AssignedOutputs";
        /// <summary>
        /// Reporting group element name and its attributes, including monitoring period and time,
        /// CMS account and key, and two targets.
        /// </summary>
        public const string ReportingGroup = "ReportingGroup";
        public const string ReportingGroupFunctionalMonitoringPeriod = "FunctionalMonitoringPeriod";
        public const string ReportingGroupFunctionalMonitoringTime = "FunctionalMonitoringTime";
        public const string ReportingGroupCMSAccountNumber = "CMSAccountNumber";
        public const string ReportingGroupCMSEncriptionKey = "CMSEncriptionKey";
        public const string ReportingGroupType = "ReportingGroupType";
        public const string ReportingGroupIsAcknowledgeRequired = "IsAcknowledgeRequired";
        public const string ReportingGroupTarget1 = "Target1";
        public const string ReportingGroupTarget2 = "Target2";
        /// <summary>
        /// Weekly time slot names: a day plus two from/to pairs, whose values repeat the first two
        /// vital alarm pairs.
        /// </summary>
        public const string TimeSlotDay = "Day";
        public const string TimeSlotTimeFrom1 = "TimeFrom_1";
        public const string TimeSlotTimeTo1 = "TimeTo_1";
        public const string TimeSlotTimeFrom2 = "TimeFrom_2";
        public const string TimeSlotTimeTo2 = "TimeTo_2";
    }
}
