/*
 * Holds the element names that the alarm-system parsers use as keys when reading and writing model
 * XML, plus the separator for list-valued nodes. The parsers pass these to the interpreter's get
 * and set methods, so each value is the exact name looked up in the stored XML, and a reading step
 * and its writing counterpart must use the same constant. Most values repeat their constant's
 * name, but several differ; check those before renaming either side.
 */
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser
{
    /// <summary>
    /// Every member is const, so each assembly that refers to them copies the values in when it is
    /// compiled; a changed value takes effect in another assembly only after that assembly is
    /// rebuilt.
    /// </summary>
    public class XmlConstants
    {
        public const string MedicalAlarm = "MedicalAlarm";
        public const string Arm = "Arm";
        public const string BurglaryAlarm = "BurglaryAlarm";
        public const string Disarm = "Disarm";
        public const string Firealarm = "Firealarm";
        public const string Priority = "Priority";
        /// <summary>
        /// The CMS rule parser reads RuleType as a RemoteAlarmRuleTypeEnum and accepts a rule only
        /// when it is Cms.
        /// </summary>
        public const string RuleType = "RuleType";
        public const string SabotageAlarm = "SabotageAlarm";
        public const string SystemTrouble = "SystemTrouble";
        public const string TechnicalAlarm = "TechnicalAlarm";
        public const string VitalAlarm = "VitalAlarm";
        public const string DefaultStayArmed = "DefaultStayArmed";
        /// <summary>
        /// These two keys differ from their constant names: the stored elements are DefaultProfile1
        /// and DefaultProfile2, without the Detector part.
        /// </summary>
        public const string DefaultDetectorProfile1 = "DefaultProfile1";
        public const string DefaultDetectorProfile2 = "DefaultProfile2";
        /// <summary>
        /// StayArmed, PreAlarmDuration, Inevitability, Delay and PetImmunity are security-area
        /// settings; PreAlarmDuration and Delay are handled as int and the others as bool.
        /// </summary>
        public const string StayArmed = "StayArmed";
        public const string PreAlarmDuration = "PreAlarmDuration";
        public const string ComponentTypeCode = "ComponentTypeCode";
        public const string ComponentPropertyDictionary = "ComponentPropertyDictionary";
        public const string AlertingOutDoorSireneAcousticSignalDuration = "AlertingOutDoorSireneAcousticSignalDuration";
        public const string AlertingOutDoorSireneOpticalSignalDuration = "AlertingOutDoorSireneOpticalSignalDuration";
        public const string AlertingOutDoorSireneOpticalConfirmation = "AlertingOutDoorSireneOpticalConfirmation";
        public const string AlertingInDoorSireneAcousticSignalDuration = "AlertingInDoorSireneAcousticSignalDuration";
        public const string AlertingInDoorSireneIsAwayArmed = "AlertingInDoorSireneIsAwayArmed";
        public const string AlertingInDoorSireneIsUsedForPreAlarm = "AlertingInDoorSireneIsUsedForPreAlarm";
        /// <summary>
        /// VdsConformity, SecurityGuard and UseKnx are the three flags that the project part parser
        /// reads and writes.
        /// </summary>
        public const string VdsConformity = "VdsConformity";
        public const string Inevitability = "Inevitability";
        public const string Delay = "Delay";
        public const string DetectorProfile1 = "DetectorProfile1";
        public const string DetectorProfile2 = "DetectorProfile2";
        public const string PetImmunity = "PetImmunity";
        /// <summary>
        /// The ComponentId values contain a dot and hyphens, which C# identifiers cannot, so these
        /// constants give readable names to those strings.
        /// </summary>
        public const string ComponentIdBurglarAlarm = "ComponentId.Burglar-Alarm";
        public const string ComponentIdBurglarAlarmAwayArmed = "ComponentId.Burglar-Alarm-Away-Armed";
        public const string ComponentIdMedicalAlarm = "ComponentId.Medical-Alarm";
        public const string ComponentIdPanicAlarm = "ComponentId.Panic-Alarm";
        public const string ComponentIdVitalityConfirmation = "ComponentId.Vitality-Confirmation";
        public const string ComponentIdSabotageAlarm = "ComponentId.Sabotage-Alarm";
        public const string ComponentIdTechnicalAlarm = "ComponentId.Technical-Alarm";
        public const string ComponentIdTechnicalUrgentAlarm = "ComponentId.Technical-Urgent-Alarm";
        public const string ComponentIdFireAlarm = "ComponentId.Fire-Alarm";
        public const string TargetType = "TargetType";
        public const string ReportingType = "ReportingType";
        public const string PhoneNumber = "PhoneNumber";
        /// <summary>
        /// AlternativPhoneNumber, AlternativPhoneActive and AcknowlegeRequired must keep their
        /// exact spelling, which differs from the AlternativePort family below, because stored XML
        /// is looked up by these strings.
        /// </summary>
        public const string AlternativPhoneNumber = "AlternativPhoneNumber";
        public const string AlternativPhoneActive = "AlternativPhoneActive";
        public const string AcknowlegeRequired = "AcknowlegeRequired";
        public const string SelectedEvents = "SelectedEvents";
        /// <summary>
        /// The security area parser writes and reads this key as a list using AlarmEventsSeparator.
        /// </summary>
        public const string ExternalDetectorEvents = "ExternalDetectorEvents";
        public const string Event = "Event";
        public const string IpAddress = "IpAddress";
        public const string Port = "Port";
        public const string AlternativePort = "AlternativePort";
        public const string AlternativeIpAddressActive = "AlternativeIpAddressActive";
        public const string AlternativeIpAddress = "AlternativeIpAddress";
        public const string CrypticalKeyActive = "CrypticalKeyActive";
        public const string CrypticalKey = "CrypticalKey";
        public const string RoutineCallInterval = "RoutineCallInterval";
        public const string RoutineCallTime = "RoutineCallTime";
        public const string GsmAutomaticConfiguration = "GsmAutomaticConfiguration";
        public const string GsmAPN = "GsmAPN";
        public const string GsmDataEnable = "GsmDataEnable";
        public const string GsmVoiceEnable = "GsmVoiceEnable";
        public const string GsmSmsEnable = "GsmSmsEnable";
        public const string GsmProxyIp = "GsmProxyIp";
        public const string GsmProxyPort = "GsmProxyPort";
        public const string GsmUserName = "GsmUserName";
        public const string GsmPassword = "GsmPassword";
        public const string GsmServerIp = "GsmServerIp";
        public const string GsmMCC = "GsmMCC";
        public const string GsmMNC = "GsmMNC";
        public const string GsmAPNProtocol = "GsmAPNProtocol";
        public const string GsmModuleIp = "GsmModuleIp";
        public const string GsmModulePort = "GsmModulePort";
        public const string GsmSimPin = "GsmSimPin";
        public const string FireAlarmActivated = "FireAlarmActivated";
        public const string PanicAlarmActivated = "PanicAlarmActivated";
        public const string MedicalAlarmActivated = "MedicalAlarmActivated";
        public const string VitalAlarmActivated = "VitalAlarmActivated";
        public const string FireAlarmCode = "FireAlarmCode";
        public const string PanicAlarmCode = "PanicAlarmCode";
        public const string MedicalAlarmCode = "MedicalAlarmCode";
        public const string VitalAlarmCode = "VitalAlarmCode";
        public const string FirstVitalStartTime = "FirstVitalStartTime";
        public const string FirstVitalEndTime = "FirstVitalEndTime";
        public const string SecondVitalStartTime = "SecondVitalStartTime";
        public const string SecondVitalEndTime = "SecondVitalEndTime";
        public const string ThirdVitalStartTime = "ThirdVitalStartTime";
        public const string ThirdVitalEndTime = "ThirdVitalEndTime";
        public const string FwdToOtherSALoudnessType = "FwdToOtherSALoudnessType";
        public const string NumberOfVitalEntriesTimeSlots = "NumberOfVitalEntriesTimeSlots";
        public const string PanicAlarmByIndoorSirenActive = "PanicAlarmByIndoorSirenActive";
        public const string PanicAlarmByOutdoorSirenActive = "PanicAlarmByOutdoorSirenActive";
        public const string InputContactType = "InputContactType";
        public const string OutputContactType = "OutputContactType";
        public const string SecurityGuard = "SecurityGuard";
        /// <summary>
        /// AlarmEventsSeparator is the only char constant. The security area parser passes it to
        /// both SetListToNode and GetListFromNode, so changing it changes the stored list format,
        /// and existing list nodes would then be read with the new separator.
        /// </summary>
        public const char AlarmEventsSeparator = ' ';
        /// <summary>
        /// AccountNumber is the one extra node that the CMS rule parser adds to a remote alarm
        /// rule.
        /// </summary>
        public const string AccountNumber = "AccountNumber";
        public const string IsChimed = "IsChimed";
        public const string EntryDoorDevice = "EntryDoorDevice";
        public const string DoorModuleMode = "DoorModuleMode";
        public const string AttachedToPowerSupply = "AttachedToPowerSupply";
        /// <summary>
        /// BypassActive maps to the shorter stored name Bypass.
        /// </summary>
        public const string BypassActive = "Bypass";
        /// <summary>
        /// The security area parser handles TwoTrigger as bool and TwoTriggerTime as int.
        /// </summary>
        public const string TwoTrigger = "TwoTrigger";
        public const string TwoTriggerTime = "TwoTriggerTime";
        public const string ArmAwayEvents = "ArmAwayEvents";
        public const string ArmToStayEvents = "ArmToStayEvents";
        public const string DisarmEvents = "DisarmEvents";
        /// <summary>
        /// The security area parser reads and writes ArmingOrder as an int.
        /// </summary>
        public const string ArmingOrder = "ArmingOrder";
        public const string UseKnx = "UseKnx";
        public const string ExternalDetectors = "ExternalDetectors";
        public const string EnableInternal = "EnableInternal";
        public const string EnableExternal = "EnableExternal";
        /// <summary>
        /// TimeDisplayFormat maps to the stored name IsTimeDisplayFormat24.
        /// </summary>
        public const string TimeDisplayFormat = "IsTimeDisplayFormat24";
        public const string DateDisplayFormat = "DateDisplayFormat";
        public const string ManualTimeSettingAtKeypad = "ManualTimeSettingAtKeypad";
        /// <summary>
        /// CompanyName and TelephoneNumber carry a ServiceInfo prefix in their stored names, and
        /// ExternalCallPrefix carries a Pstn prefix; only the constant names are short.
        /// </summary>
        public const string CompanyName = "ServiceInfoCompanyName";
        public const string TelephoneNumber = "ServiceInfoTelephoneNumber";
        public const string ExternalCallPrefix = "PstnExternalCallPrefix";
        public const string ActivateGsm = "ActivateGsm";
        public const string ActivatePstn = "ActivatePstn";
        public const string ActivateEth = "ActivateEth";
        public const string ContactName = "ContactName";
        public const string UseDuration = "UseDuration";
        public const string Duration = "Duration";
        public const string SystemLanguage = "SystemLanguage";
        public const string UseRFFrequenceHopping = "UseRFFrequenceHopping";
        public const string ComponentIdDoorLocked = "ComponentId.Door-Locked";
        public const string ComponentIdDoorOpened = "ComponentId.Door-Opened";
        public const string ComponentIdKeySwitchTamper = "ComponentId.Key-Switch-Tamper";
    }
}
