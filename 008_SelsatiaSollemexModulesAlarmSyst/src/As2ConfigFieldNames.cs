namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    using System;
    using Selsatia.Sollemex.Core.Contracts.Device;

    /// <summary>
    /// All field names of a configuration file
    /// </summary>
    public class As2ConfigFieldNames
    {
        /// <summary>
        /// Name of the user type  attribute
        /// </summary>
        public const string UserTypeAttributeName = "UserType";

        /// <summary>
        /// Name of the can arm attribute
        /// </summary>
        public const string CanArmAttributeName = "CanArm";

        /// <summary>
        /// Name of the can disarm attribute
        /// </summary>
        public const string CanDisarmAttributeName = "CanDisarm";

        /// <summary>
        /// Name of the can disarm only after alarm attribute
        /// </summary>
        public const string CanDisarmonlyAfterAlarmAttributeName = "CanDisarmOnlyAfterAlarm";

        /// <summary>
        /// Name of the can acknowledge info attribute
        /// </summary>
        public const string CanAcknowledgeInfoAttributeName = "CanAcknowledgeInfo";

        /// <summary>
        /// Name of the can acknowledge critical info attribute
        /// </summary>
        public const string CanAcknowledgeCriticalInfoAttributeName = "CanAcknowledgeCriticalInfo";

        /// <summary>
        /// Name of the Id attribute
        /// </summary>
        public const string IdAttributeName = "Id";

        /// <summary>
        /// Name of the Id reference attribute
        /// </summary>
        public const string RefIdAttributeName = "RefId";

        /// <summary>
        /// Name of the translation
        /// </summary>
        public const string Translation = "Translation";

        /// <summary>
        /// Name of the name attribute
        /// </summary>
        public const string NameAttributeName = "Name";

        /// <summary>
        /// Name of the unique Id attribute
        /// </summary>
        public const string UniqueIdAttributeName = "UniqueId";

        /// <summary>
        /// Name of the user code attribute
        /// </summary>
        public const string UserCodeAttributeName = "UserCode";

        /// <summary>
        /// Name of an output component node
        /// </summary>
        public const string OutputComponentElementName = "Output";

        /// <summary>
        /// Name of an input component node
        /// </summary>
        public const string InputComponentElementName = "Input";

        /// <summary>
        /// Name of assigned event in the input component
        /// </summary>
        public const string InputAssignedAlarmEvent = "AssignedAlarmEvent";

        /// <summary>
        /// Name of is normal closed in teh output component
        /// </summary>
        public const string OutputIsNormalyClosed = "IsNormalyClosed";

        /// <summary>
        /// Name of is global in teh output component
        /// </summary>
        public const string OutputIsGlobal = "IsGlobal";

        /// <summary>
        /// Name of the output duration"
        /// </summary>
        public const string OutputIsDurationLimited = "IsDurationLimited";

        /// <summary>
        /// Name of the output duration time"
        /// </summary>
        public const string OutputDurationTime = "DurationTime";

        /// <summary>
        /// Name of is inevitability mode active"
        /// </summary>
        public const string SecurityAreaIsInevitabilityModeActive = "IsInevitabilityModeActive";

        /// <summary>
        /// Name of is stay armed mode enabled"
        /// </summary>
        public const string SecurityAreaIsStayArmedModeEnabled = "IsStayArmedModeEnabled";

        /// <summary>
        /// Name of entry delay time armed"
        /// </summary>
        public const string SecurityAreaEntryDelayTimeArmed = "EntryDelayTimeArmed";

        /// <summary>
        /// Name of delay time stay armed"
        /// </summary>
        public const string SecurityAreaDelayTimeStayArmed = "DelayTimeStayArmed";

        /// <summary>
        /// Name of exit delay time"
        /// </summary>
        public const string SecurityAreaExitDelayTime = "ExitDelayTime";

        /// <summary>
        /// Name of  is vital alarm code enabled"
        /// </summary>
        public const string SecurityAreaIsVitalAlarmCodeEnabled = "IsVitalAlarmCodeEnabled";

        /// <summary>
        /// Name of  is fire alarm code enabled"
        /// </summary>
        public const string SecurityAreaIsFireAlarmCodeEnabled = "IsFireAlarmCodeEnabled";

        /// <summary>
        /// Name of  is panic alarm code enabled"
        /// </summary>
        public const string SecurityAreaIsPanicAlarmCodeEnabled = "IsPanicAlarmCodeEnabled";

        /// <summary>
        /// Name of  is medical alarm code enabled"
        /// </summary>
        public const string SecurityAreaIsMedicalAlarmCodeEnabled = "IsMedicalAlarmCodeEnabled";

        /// <summary>
        /// Name of  two trigger detection time frame "
        /// </summary>
        public const string SecurityAreaTwoTriggerDetectionTimeFrame = "TwoTriggerDetectionTimeFrame";

        /// <summary>
        /// Name of is away arming by kefob enabled"
        /// </summary>
        public const string SecurityAreaIsAwayArmingByKefobEnabled = "IsAwayArmingByKefobEnabled";

        /// <summary>
        /// Name of arming priority"
        /// </summary>
        public const string SecurityAreaArmingPriority = "ArmingPriority";

        /// <summary>
        /// Name of GlobalOptions System Language
        /// </summary>
        public const string GlobalOptionsSystemLanguage = "SystemLanguage";

        /// <summary>
        /// Name of GlobalOptions is vds conform
        /// </summary>
        public const string GlobalOptionsIsVDSConform = "IsVDSConform";

        /// <summary>
        /// Name of GlobalOptions is bypass enabled
        /// </summary>
        public const string GlobalOptionsIsBypassEnabled = "IsBypassEnabled";

        /// <summary>
        /// Name of GlobalOptions is bypass for comm chnl enabled
        /// </summary>
        public const string GlobalOptionsIsBypassForCommChnlEnabled = "IsBypassForCommChnlEnabled";

        /// <summary>
        /// Name of GlobalOptions is flash notification enabled
        /// </summary>
        public const string GlobalOptionsIsFlashNotificationEnabled = "IsFlashNotificationEnabled";

        /// <summary>
        /// Name of GlobalOptions acoustical alarming duration outd siren
        /// </summary>
        public const string GlobalOptionsAcousticalAlarmingDurationOutdSiren =
            "AcousticalAlarmingDurationOutdSiren";

        /// <summary>
        /// Name of GlobalOptions acoustical alarming duration indoor siren
        /// </summary>
        public const string GlobalOptionsAcousticalAlarmingDurationIndoorSiren =
            "AcousticalAlarmingDurationIndoorSiren";

        /// <summary>
        /// Name of GlobalOptions optical alarming duration outd siren
        /// </summary>
        public const string GlobalOptionsOpticalAlarmingDurationOutdSiren = "OpticalAlarmingDurationOutdSiren";

        /// <summary>
        /// Name of GlobalOptions code length
        /// </summary>
        public const string GlobalOptionsCodeLength = "CodeLength";

        /// <summary>
        /// Name of GlobalOptions panic code
        /// </summary>
        public const string GlobalOptionsPanicCode = "PanicCode";

        /// <summary>
        /// Name of GlobalOptions fire code
        /// </summary>
        public const string GlobalOptionsFireCode = "FireCode";

        /// <summary>
        /// Name of GlobalOptions medical code
        /// </summary>
        public const string GlobalOptionsMedicalCode = "MedicalCode";

        /// <summary>
        /// Name of GlobalOptions vital code
        /// </summary>
        public const string GlobalOptionsVitalCode = "VitalCode";

        /// <summary>
        /// Name of GlobalOptions is time date setting manual
        /// </summary>
        public const string GlobalOptionsIsTimeDateSettingManual = "IsTimeDateSettingManual";

        /// <summary>
        /// Name of GlobalOptions is time display format 24 
        /// </summary>
        public const string GlobalOptionsIsTimeDisplayFormat24 = "IsTimeDisplayFormat24";

        /// <summary>
        /// Name of GlobalOptions date display format
        /// </summary>
        public const string GlobalOptionsDateDisplayFormat = "DateDisplayFormat";

        /// <summary>
        /// Name of GlobalOptions num of wrong code entries
        /// </summary>
        public const string GlobalOptionsNumOfWrongCodeEntries = "NumOfWrongCodeEntries";

        /// <summary>
        /// Name of GlobalOptions main power failure notification delay
        /// </summary>
        public const string GlobalOptionsMainPowerFailureNotificationDelay =
            "MainPowerFailureNotificationDelay";

        /// <summary>
        /// Name of GlobalOptions fwdto other sa loudness type
        /// </summary>
        public const string GlobalOptionsFwdToOtherSALoudnessType = "FwdToOtherSALoudnessType";

        /// <summary>
        /// Name of GlobalOptions service info
        /// </summary>
        public const string GlobalOptionsServiceInfo = "ServiceInfo";

        /// <summary>
        /// Name of GlobalOptions next service date
        /// </summary>
        public const string GlobalOptionsNextServiceDate = "NextServiceDate";

        /// <summary>
        /// Name of GlobalOptions use russian ism regulations
        /// </summary>
        public const string GlobalOptionsUseRussianISMRegulations = "UseRussianISMRegulations";

        /// <summary>
        /// Name of GlobalOptions supervision timeout
        /// </summary>
        public const string GlobalOptionsSupervisionTimeout = "SupervisionTimeout";

        /// <summary>
        /// Name of GlobalOptions is enabled
        /// </summary>
        public const string GlobalOptionsIsEnabled = "IsEnabled";

        /// <summary>
        /// Name of GlobalOptions PTN Settings ExternalCallPrefix
        /// </summary>
        public const string GlobalOptionsPTNSettingsExternalCallPrefix = "ExternalCallPrefix";

        /// <summary>
        /// Name of GlobalOptions ETH Settings
        /// </summary>
        public const string GlobalOptionsETHSettings = "ETHSettings";

        /// <summary>
        /// Name of GlobalOptions GSM Settings IsVoiceEnabled
        /// </summary>
        public const string GlobalOptionsGSMSettingsVoiceEnabled = "IsVoiceEnabled";

        /// <summary>
        /// Name of GlobalOptions GSM Settings IsSMSEnabled
        /// </summary>
        public const string GlobalOptionsGSMSettingsSMSEnabled = "IsSMSEnabled";

        /// <summary>
        /// Name of GlobalOptions GSM Settings DataEnable
        /// </summary>
        public const string GlobalOptionsGSMSettingsDataEnable = "DataEnable";

        /// <summary>
        /// Name of GlobalOptions GSM Settings SIM PIN
        /// </summary>
        public const string GlobalOptionsGSMSettingsSimPin = "SIM_PIN";

        /// <summary>
        /// Name of GlobalOptions GSM Settings
        /// </summary>
        public const string GlobalOptionsGSMSettings = "GSMSettings";

        /// <summary>
        /// Name of GlobalOptions GSM Settings APN
        /// </summary>
        public const string GlobalOptionsGSMSettingsAPN = "APN";

        /// <summary>
        /// Name of GlobalOptions GSM Settings Proxy
        /// </summary>
        public const string GlobalOptionsGSMSettingsProxy = "Proxy";

        /// <summary>
        /// Name of GlobalOptions GSM Settings Port
        /// </summary>
        public const string GlobalOptionsGSMSettingsPort = "Port";

        /// <summary>
        /// Name of GlobalOptions GSM Settings Username
        /// </summary>
        public const string GlobalOptionsGSMSettingsUsername = "Username";

        /// <summary>
        /// Name of GlobalOptions GSM Settings Password
        /// </summary>
        public const string GlobalOptionsGSMSettingsPassword = "Password";

        /// <summary>
        /// Name of GlobalOptions GSM Settings Server
        /// </summary>
        public const string GlobalOptionsGSMSettingsServer = "Server";

        /// <summary>
        /// Name of GlobalOptions GSM Settings MCC
        /// </summary>
        public const string GlobalOptionsGSMSettingsMCC = "MCC";

        /// <summary>
        /// Name of GlobalOptions GSM Settings MNC
        /// </summary>
        public const string GlobalOptionsGSMSettingsMNC = "MNC";

        /// <summary>
        /// Name of GlobalOptions GSM Settings APNProtocol
        /// </summary>
        public const string GlobalOptionsGSMSettingsAPNProtocol = "APNProtocol";

        /// <summary>
        /// Name of GlobalOptions GSM Settings IPAdressAndPort
        /// </summary>
        public const string GlobalOptionsGSMSettingsIPAdressAndPort = "IPAdressAndPort";

        /// <summary>
        /// Name of GlobalOptions PSTN Settings
        /// </summary>
        public const string GlobalOptionsPSTNSettings = "PSTNSettings";

        /// <summary>
        /// Name of GlobalOptions PSTN Settings CountryCode
        /// </summary>
        public const string GlobalOptionsPSTNSettingsCountryCode = "CountryCode";

        /// <summary>
        /// Name of GlobalOptions PSTN Settings ExternalCallPrefix
        /// </summary>
        public const string GlobalOptionsPSTNSettingsExternalCallPrefix = "ExternalCallPrefix";

        /// <summary>
        /// Name of GlobalOptions vital alarm time slots
        /// </summary>
        public const string GlobalOptionsVitalAlarmTimeSlots = "VitalAlarmTimeSlots";

        /// <summary>
        /// Name of GlobalOptions vital alarm time slots - TimeFrom_1
        /// </summary>
        public const string GlobalOptionsVitalAlarmTimeSlotsTimeFrom1 = "TimeFrom_1";

        /// <summary>
        /// Name of GlobalOptions vital alarm time slots - TimeTo_1
        /// </summary>
        public const string GlobalOptionsVitalAlarmTimeSlotsTimeTo1 = "TimeTo_1";

        /// <summary>
        /// Name of GlobalOptions vital alarm time slots - TimeFrom_2
        /// </summary>
        public const string GlobalOptionsVitalAlarmTimeSlotsTimeFrom2 = "TimeFrom_2";

        /// <summary>
        /// Name of GlobalOptions vital alarm time slots - TimeTo_2
        /// </summary>
        public const string GlobalOptionsVitalAlarmTimeSlotsTimeTo2 = "TimeTo_2";

        /// <summary>
        /// Name of GlobalOptions vital alarm time slots - TimeFrom_3
        /// </summary>
        public const string GlobalOptionsVitalAlarmTimeSlotsTimeFrom3 = "TimeFrom_3";

        /// <summary>
        /// Name of GlobalOptions vital alarm time slots - TimeTo_3
        /// </summary>
        public const string GlobalOptionsVitalAlarmTimeSlotsTimeTo3 = "TimeTo_3";

        /// <summary>
        /// Name of the component index
        /// </summary>
        public const string ComponentIndex = "Index";

        /// <summary>
        /// Name of the component led index
        /// </summary>
        public const string ComponentLed = "LED";

        /// <summary>
        /// Name of the component use for stay armed mode
        /// </summary>
        public const string ComponentsUseForStayArmedMode = "UseForStayArmedMode";

        /// <summary>
        /// Name of the component profile
        /// </summary>
        public const string ComponentsProfile = "Profile";

        /// <summary>
        /// Name of the component is normally closed
        /// </summary>
        public const string ComponentsIsNormalyClosed = "IsNormalyClosed";

        /// <summary>
        /// Name of the component is AC powered
        /// </summary>
        public const string ComponentsIsACPowered = "IsACPowered";

        /// <summary>
        /// Name of the type attribute
        /// </summary>
        public const string TypeAttributeName = "Type";

        /// <summary>
        /// Name of the PIR Pet immunity
        /// </summary>
        public const string PIRPetImmunity = "PetImmunity";

        /// <summary>
        /// Name of the PIRCam profile
        /// </summary>
        public const string PIRCamProfile = "CamProfile";

        /// <summary>
        /// Name of the action on arming
        /// </summary>
        public const string SirenActionOnArming = "ActionOnArming";

        /// <summary>
        /// Name of the action on disarming
        /// </summary>
        public const string SirenActionOnDisarming = "ActionOnDisarming";

        /// <summary>
        /// Name of the loudness
        /// </summary>
        public const string SirenLoudness = "Loudness";

        /// <summary>
        /// Name of the door module mode
        /// </summary>
        public const string KeypadDoorModuleMode = "DoorModuleMode";

        /// <summary>
        /// Name of EnableInternal
        /// </summary>
        public const string ComponentsEnableInternal = "EnableInternal";

        /// <summary>
        /// Name of EnableExternal
        /// </summary>
        public const string ComponentsEnableExternal = "EnableExternal";

        /// <summary>
        /// Name of UseOutdoorSiren
        /// </summary>
        public const string EventUseOutdoorSiren = "UseOutdoorSiren";

        /// <summary>
        /// Name of UseIndoorSiren
        /// </summary>
        public const string EventUseIndoorSiren = "UseIndoorSiren";

        /// <summary>
        /// Name of EventType
        /// </summary>
        public const string EventEventType = "EventType";

        /// <summary>
        /// Name of AreaState
        /// </summary>
        public const string EventAreaState = "AreaState";

        /// <summary>
        /// Name of AssignedReportingGroups
        /// </summary>
        public const string EventAssignedReportingGroups = "AssignedReportingGroups";

        /// <summary>
        /// Name of AssignedOutputs
        /// </summary>
        public const string EventAssignedOutputs = "AssignedOutputs";

        /// <summary>
        /// Name of the ReportingGroup element
        /// </summary>
        public const string ReportingGroup = nameof(ReportingGroup);

        /// <summary>
        /// Name of the ReportingGroup - FunctionalMonitoringPeriod element
        /// </summary>
        public const string ReportingGroupFunctionalMonitoringPeriod = "FunctionalMonitoringPeriod";

        /// <summary>
        /// Name of the ReportingGroup - FunctionalMonitoringTime element
        /// </summary>
        public const string ReportingGroupFunctionalMonitoringTime = "FunctionalMonitoringTime";

        /// <summary>
        /// Name of the ReportingGroup - CMSAccountNumber element
        /// </summary>
        public const string ReportingGroupCMSAccountNumber = "CMSAccountNumber";

        /// <summary>
        /// Name of the ReportingGroup - CMSEncriptionKey element
        /// </summary>
        public const string ReportingGroupCMSEncriptionKey = "CMSEncriptionKey";

        /// <summary>
        /// Name of the ReportingGroup - ReportingGroupType element
        /// </summary>
        public const string ReportingGroupType = nameof(ReportingGroupType);

        /// <summary>
        /// Name of the ReportingGroup - IsAcknowledgeRequired element
        /// </summary>
        public const string ReportingGroupIsAcknowledgeRequired = "IsAcknowledgeRequired";

        /// <summary>
        /// Name of the ReportingGroup - Target1 element
        /// </summary>
        public const string ReportingGroupTarget1 = "Target1";

        /// <summary>
        /// Name of the ReportingGroup - Target2 element
        /// </summary>
        public const string ReportingGroupTarget2 = "Target2";

        /// <summary>
        /// Name of the Day element in the time slot
        /// </summary>
        public const string TimeSlotDay = "Day";
        /// <summary>
        /// Name of TimeFrom I element in the time slot
        /// </summary>
        public const string TimeSlotTimeFrom1 = "TimeFrom_1";
        /// <summary>
        /// Name of TimeTo I element in the time slot
        /// </summary>
        public const string TimeSlotTimeTo1 = "TimeTo_1";
        /// <summary>
        /// Name of TimeFrom II element in the time slot
        /// </summary>
        public const string TimeSlotTimeFrom2 = "TimeFrom_2";
        /// <summary>
        /// Name of TimeTo II element in the time slot
        /// </summary>
        public const string TimeSlotTimeTo2 = "TimeTo_2";
    }
}
