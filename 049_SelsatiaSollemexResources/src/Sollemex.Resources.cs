/*
 * Exposes localized text entries as static string properties of the partial Resources class, each
 * forwarding a fixed key to ResourceManager.GetString together with resourceCulture. Both of those
 * are members of this partial class, so every getter shares one resource manager and one culture
 * setting, and changing resourceCulture changes what every property returns on its next read.
 * Nothing is stored here: each read performs a fresh lookup, and each property name matches its
 * key string. Callers receive the raw entry text and do any formatting themselves.
 */
namespace Selsatia.Sollemex.Resources
{
	public partial class Resources
	{
		/// <summary>
		/// When resourceCulture is null, GetString uses the calling thread's current UI culture, so
		/// the same property can return different text on threads whose UI cultures differ.
		/// </summary>
		public static string ProjectConversionFirmwareAmbiguous
		{
			get
			{
				// Lookup falls back along the culture chain: with a UI culture of de-AT and no
				// entry there, GetString tries de, then the neutral resources, and only then gives
				// up.
				return ResourceManager.GetString( "ProjectConversionFirmwareAmbiguous", resourceCulture );
			}
		}
		/// <summary>
		/// ProjectConversionFirmwareMissing and ProjectConversionMissingFirmware are distinct keys
		/// with separate entries, so choosing one in place of the other changes the displayed text
		/// without any compile error.
		/// </summary>
		public static string ProjectConversionFirmwareMissing
		{
			get
			{
				// The compiler does not link the key literal to the property name. Renaming the
				// property leaves this string unchanged, while editing only the string breaks the
				// lookup at run time.
				return ResourceManager.GetString( "ProjectConversionFirmwareMissing", resourceCulture );
			}
		}
		public static string ProjectConversionGotoActionCenter
		{
			get
			{
				return ResourceManager.GetString( "ProjectConversionGotoActionCenter", resourceCulture );
			}
		}
		public static string ProjectConversionMissingFirmware
		{
			get
			{
				// This key lookup is independent of the ProjectConversionFirmwareMissing key
				// above. Translations can differ between the two, and so can the cultures through
				// which they fall back.
				return ResourceManager.GetString( "ProjectConversionMissingFirmware", resourceCulture );
			}
		}
		public static string ProjectConversionSceneSettingsHint
		{
			get
			{
				return ResourceManager.GetString( "ProjectConversionSceneSettingsHint", resourceCulture );
			}
		}
		/// <summary>
		/// By default ResourceManager matches names case-sensitively, so "Mustbe" with a lowercase
		/// b must stay exactly as the resource entry spells it.
		/// </summary>
		public static string ProjectConversionSubComponentsMustbeMovedHint
		{
			get
			{
				return ResourceManager.GetString( "ProjectConversionSubComponentsMustbeMovedHint", resourceCulture );
			}
		}
		public static string ProjectConversionSuccessful
		{
			get
			{
				return ResourceManager.GetString( "ProjectConversionSuccessful", resourceCulture );
			}
		}
		/// <summary>
		/// The name repeats "Device" twice, and the key does the same. The key and the property
		/// name must stay aligned character for character.
		/// </summary>
		public static string ProjectDeviceDeviceStateText
		{
			get
			{
				return ResourceManager.GetString( "ProjectDeviceDeviceStateText", resourceCulture );
			}
		}
		/// <summary>
		/// The ProjectDeviceFieldDescription properties form a group only by name. Each is a
		/// separate lookup, and none reads or depends on another.
		/// </summary>
		public static string ProjectDeviceFieldDescriptionDeviceId
		{
			get
			{
				return ResourceManager.GetString( "ProjectDeviceFieldDescriptionDeviceId", resourceCulture );
			}
		}
		public static string ProjectDeviceFieldDescriptionFirmware
		{
			get
			{
				return ResourceManager.GetString( "ProjectDeviceFieldDescriptionFirmware", resourceCulture );
			}
		}
		public static string ProjectDeviceFieldDescriptionIpAddress
		{
			get
			{
				return ResourceManager.GetString( "ProjectDeviceFieldDescriptionIpAddress", resourceCulture );
			}
		}
		public static string ProjectDeviceFieldDescriptionMacAddress
		{
			get
			{
				return ResourceManager.GetString( "ProjectDeviceFieldDescriptionMacAddress", resourceCulture );
			}
		}
		public static string ProjectDeviceFieldDescriptionName
		{
			get
			{
				return ResourceManager.GetString( "ProjectDeviceFieldDescriptionName", resourceCulture );
			}
		}
		public static string ProjectDeviceFieldDescriptionProductName
		{
			get
			{
				// Like every getter here, this one returns only the resource text. It neither
				// holds nor reads any device data.
				return ResourceManager.GetString( "ProjectDeviceFieldDescriptionProductName", resourceCulture );
			}
		}
		public static string ProjectDeviceFieldDescriptionType
		{
			get
			{
				return ResourceManager.GetString( "ProjectDeviceFieldDescriptionType", resourceCulture );
			}
		}
		public static string ProjectDeviceTooltipHeaderText
		{
			get
			{
				return ResourceManager.GetString( "ProjectDeviceTooltipHeaderText", resourceCulture );
			}
		}
		/// <summary>
		/// ProjectDiffersContent and ProjectDiffersTitle are separate entries. A caller showing
		/// both makes two lookups, and if only one is translated they can resolve from different
		/// cultures in the fallback chain.
		/// </summary>
		public static string ProjectDiffersContent
		{
			get
			{
				return ResourceManager.GetString( "ProjectDiffersContent", resourceCulture );
			}
		}
		public static string ProjectDiffersTitle
		{
			get
			{
				return ResourceManager.GetString( "ProjectDiffersTitle", resourceCulture );
			}
		}
		public static string ProjectDuplicationAsNewHintText
		{
			get
			{
				return ResourceManager.GetString( "ProjectDuplicationAsNewHintText", resourceCulture );
			}
		}
		public static string ProjectDuplicationHintText
		{
			get
			{
				return ResourceManager.GetString( "ProjectDuplicationHintText", resourceCulture );
			}
		}
		/// <summary>
		/// ProjectExportFailed and ProjectExportFailedText are two keys. Each resolves on its own,
		/// and neither is built from the other.
		/// </summary>
		public static string ProjectExportFailed
		{
			get
			{
				return ResourceManager.GetString( "ProjectExportFailed", resourceCulture );
			}
		}
		public static string ProjectExportFailedText
		{
			get
			{
				return ResourceManager.GetString( "ProjectExportFailedText", resourceCulture );
			}
		}
		/// <summary>
		/// Success and failure texts for export and import come from separate entries. Swapping a
		/// property name at a call site silently swaps the message.
		/// </summary>
		public static string ProjectExportSucceededText
		{
			get
			{
				return ResourceManager.GetString( "ProjectExportSucceededText", resourceCulture );
			}
		}
		public static string ProjectImportFailedText
		{
			get
			{
				return ResourceManager.GetString( "ProjectImportFailedText", resourceCulture );
			}
		}
		public static string ProjectImportFromDeviceHeader
		{
			get
			{
				return ResourceManager.GetString( "ProjectImportFromDeviceHeader", resourceCulture );
			}
		}
		public static string ProjectImportHeader
		{
			get
			{
				return ResourceManager.GetString( "ProjectImportHeader", resourceCulture );
			}
		}
		public static string ProjectImportSucceededText
		{
			get
			{
				return ResourceManager.GetString( "ProjectImportSucceededText", resourceCulture );
			}
		}
		/// <summary>
		/// If resource sets load but none in the chain contains the key, GetString returns null and
		/// so does this property. An exception arises only when no usable resource set can be found
		/// at all.
		/// </summary>
		public static string ProjectIncompleteExceptionMessage
		{
			get
			{
				return ResourceManager.GetString( "ProjectIncompleteExceptionMessage", resourceCulture );
			}
		}
		public static string ProjectIntegrityViolationButCommissioningWentFine
		{
			get
			{
				return ResourceManager.GetString( "ProjectIntegrityViolationButCommissioningWentFine", resourceCulture );
			}
		}
		/// <summary>
		/// ProjectNameEmpty and ProjectNameIsEmpty are different keys that each need their own
		/// entry in every culture where translated text is wanted.
		/// </summary>
		public static string ProjectNameEmpty
		{
			get
			{
				return ResourceManager.GetString( "ProjectNameEmpty", resourceCulture );
			}
		}
		/// <summary>
		/// Only text is returned here. No maximum length is stored or checked by this property.
		/// </summary>
		public static string ProjectNameExceedsMaxLength
		{
			get
			{
				return ResourceManager.GetString( "ProjectNameExceedsMaxLength", resourceCulture );
			}
		}
		public static string ProjectNameIsEmpty
		{
			get
			{
				return ResourceManager.GetString( "ProjectNameIsEmpty", resourceCulture );
			}
		}
		/// <summary>
		/// ProjectNameIsNotUnique looks up text only. Any uniqueness check happens wherever the
		/// caller decides to show it.
		/// </summary>
		public static string ProjectNameIsNotUnique
		{
			get
			{
				return ResourceManager.GetString( "ProjectNameIsNotUnique", resourceCulture );
			}
		}
		public static string ProjectNotAvailable
		{
			get
			{
				return ResourceManager.GetString( "ProjectNotAvailable", resourceCulture );
			}
		}
		public static string ProjectNotFoundOnService
		{
			get
			{
				return ResourceManager.GetString( "ProjectNotFoundOnService", resourceCulture );
			}
		}
		public static string ProjectNtpSettings
		{
			get
			{
				return ResourceManager.GetString( "ProjectNtpSettings", resourceCulture );
			}
		}
		public static string ProjectOpenErrorFirmwareIsMissing
		{
			get
			{
				return ResourceManager.GetString( "ProjectOpenErrorFirmwareIsMissing", resourceCulture );
			}
		}
		public static string ProjectPart
		{
			get
			{
				return ResourceManager.GetString( "ProjectPart", resourceCulture );
			}
		}
		/// <summary>
		/// ProjectPassword yields whatever the resource entry holds. Nothing here reads, stores or
		/// compares user input.
		/// </summary>
		public static string ProjectPassword
		{
			get
			{
				return ResourceManager.GetString( "ProjectPassword", resourceCulture );
			}
		}
		public static string ProjectScope
		{
			get
			{
				return ResourceManager.GetString( "ProjectScope", resourceCulture );
			}
		}
		/// <summary>
		/// The three ProjectScope headers are separate keys. Changing the culture affects all three
		/// on their next read, because they share resourceCulture.
		/// </summary>
		public static string ProjectScopeApplicationSettingsHeader
		{
			get
			{
				return ResourceManager.GetString( "ProjectScopeApplicationSettingsHeader", resourceCulture );
			}
		}
		public static string ProjectScopeCommonSettingsHeader
		{
			get
			{
				return ResourceManager.GetString( "ProjectScopeCommonSettingsHeader", resourceCulture );
			}
		}
		public static string ProjectScopeSystemSettingsHeader
		{
			get
			{
				return ResourceManager.GetString( "ProjectScopeSystemSettingsHeader", resourceCulture );
			}
		}
		public static string ProjectSetting
		{
			get
			{
				return ResourceManager.GetString( "ProjectSetting", resourceCulture );
			}
		}
		public static string ProjectSettingsFirmwareHeader
		{
			get
			{
				return ResourceManager.GetString( "ProjectSettingsFirmwareHeader", resourceCulture );
			}
		}
		public static string ProjectSettingsFirmwareLatestLocalFirmwareHint
		{
			get
			{
				return ResourceManager.GetString( "ProjectSettingsFirmwareLatestLocalFirmwareHint", resourceCulture );
			}
		}
		public static string ProjectSettingsFirmwareLatestProjectFirmwareHint
		{
			get
			{
				return ResourceManager.GetString( "ProjectSettingsFirmwareLatestProjectFirmwareHint", resourceCulture );
			}
		}
		public static string ProjectSettingTileDescription
		{
			get
			{
				return ResourceManager.GetString( "ProjectSettingTileDescription", resourceCulture );
			}
		}
		/// <summary>
		/// Some tile-menu keys use an underscore after ProjectTileMenu and others do not. Both
		/// forms exist as separate keys, so a new item must copy the exact form of its resource
		/// entry.
		/// </summary>
		public static string ProjectTileMenu_Archive
		{
			get
			{
				return ResourceManager.GetString( "ProjectTileMenu_Archive", resourceCulture );
			}
		}
		public static string ProjectTileMenu_ChangeProjectId
		{
			get
			{
				return ResourceManager.GetString( "ProjectTileMenu_ChangeProjectId", resourceCulture );
			}
		}
		public static string ProjectTileMenu_Copy
		{
			get
			{
				return ResourceManager.GetString( "ProjectTileMenu_Copy", resourceCulture );
			}
		}
		public static string ProjectTileMenu_DeleteProject
		{
			get
			{
				return ResourceManager.GetString( "ProjectTileMenu_DeleteProject", resourceCulture );
			}
		}
		public static string ProjectTileMenu_Duplicate
		{
			get
			{
				return ResourceManager.GetString( "ProjectTileMenu_Duplicate", resourceCulture );
			}
		}
		public static string ProjectTileMenu_Export
		{
			get
			{
				return ResourceManager.GetString( "ProjectTileMenu_Export", resourceCulture );
			}
		}
		/// <summary>
		/// ExportWithoutPasswords and ExportWithPasswords differ only by "out". A one-word slip at
		/// a call site still compiles and shows the other menu text.
		/// </summary>
		public static string ProjectTileMenu_ExportWithoutPasswords
		{
			get
			{
				return ResourceManager.GetString( "ProjectTileMenu_ExportWithoutPasswords", resourceCulture );
			}
		}
		public static string ProjectTileMenu_ExportWithPasswords
		{
			get
			{
				return ResourceManager.GetString( "ProjectTileMenu_ExportWithPasswords", resourceCulture );
			}
		}
		public static string ProjectTileMenu_Rename
		{
			get
			{
				return ResourceManager.GetString( "ProjectTileMenu_Rename", resourceCulture );
			}
		}
		/// <summary>
		/// ProjectTileMenuOpenInNewWindow has no underscore, unlike ProjectTileMenu_Export. Its key
		/// must match that spelling exactly.
		/// </summary>
		public static string ProjectTileMenuOpenInNewWindow
		{
			get
			{
				return ResourceManager.GetString( "ProjectTileMenuOpenInNewWindow", resourceCulture );
			}
		}
		public static string ProjectTileMenuOpenProject
		{
			get
			{
				return ResourceManager.GetString( "ProjectTileMenuOpenProject", resourceCulture );
			}
		}
		public static string ProjectTileMenuRemoveFromList
		{
			get
			{
				return ResourceManager.GetString( "ProjectTileMenuRemoveFromList", resourceCulture );
			}
		}
		/// <summary>
		/// The UserDataMerge keys are independent lookups. The canceled, error-detail and outdated
		/// texts each resolve on their own.
		/// </summary>
		public static string ProjectUserDataMergeCanceled
		{
			get
			{
				return ResourceManager.GetString( "ProjectUserDataMergeCanceled", resourceCulture );
			}
		}
		public static string ProjectUserDataMergeErrorDetail
		{
			get
			{
				return ResourceManager.GetString( "ProjectUserDataMergeErrorDetail", resourceCulture );
			}
		}
		/// <summary>
		/// The key contains "Obvobex" exactly as written. It must match the entry in the resource file,
		/// and the same applies to RestartObvobexIsNecessary.
		/// </summary>
		public static string ProjectUserDataMergeErrorObvobexOutdated
		{
			get
			{
				return ResourceManager.GetString( "ProjectUserDataMergeErrorObvobexOutdated", resourceCulture );
			}
		}
		/// <summary>
		/// The length of the key has no effect on the lookup. The whole string must match the entry
		/// name exactly, including the "Commissioning" part that appears twice.
		/// </summary>
		public static string ProjectValidationAfterCommissioningFailedButCommissioningWentFine
		{
			get
			{
				return ResourceManager.GetString( "ProjectValidationAfterCommissioningFailedButCommissioningWentFine", resourceCulture );
			}
		}
		/// <summary>
		/// This getter uses the same pattern as the commissioning variant above, but with a
		/// different key. Each resolves on its own.
		/// </summary>
		public static string ProjectValidationAfterExportFailedButExportWentFine
		{
			get
			{
				return ResourceManager.GetString( "ProjectValidationAfterExportFailedButExportWentFine", resourceCulture );
			}
		}
		/// <summary>
		/// The component certificate messages use four separate keys. Invalid, missing,
		/// multiple-usage and the plural "Missing" form each need their own entry.
		/// </summary>
		public static string ProjectValidationComponentCertificateInvalid
		{
			get
			{
				return ResourceManager.GetString( "ProjectValidationComponentCertificateInvalid", resourceCulture );
			}
		}
		public static string ProjectValidationComponentCertificateMissing
		{
			get
			{
				return ResourceManager.GetString( "ProjectValidationComponentCertificateMissing", resourceCulture );
			}
		}
		public static string ProjectValidationComponentCertificateMultiUsage
		{
			get
			{
				return ResourceManager.GetString( "ProjectValidationComponentCertificateMultiUsage", resourceCulture );
			}
		}
		/// <summary>
		/// ProjectValidationComponentCertificatesMissing differs from
		/// ProjectValidationComponentCertificateMissing by one "s". Both are looked up exactly as
		/// written.
		/// </summary>
		public static string ProjectValidationComponentCertificatesMissing
		{
			get
			{
				return ResourceManager.GetString( "ProjectValidationComponentCertificatesMissing", resourceCulture );
			}
		}
		public static string ProjectValidationComponentConnectionMissing
		{
			get
			{
				return ResourceManager.GetString( "ProjectValidationComponentConnectionMissing", resourceCulture );
			}
		}
		public static string ProjectValidationComponentParameters
		{
			get
			{
				return ResourceManager.GetString( "ProjectValidationComponentParameters", resourceCulture );
			}
		}
		/// <summary>
		/// The key is spelled "Consumtion" and must remain identical to the resource entry's name
		/// for the lookup to succeed.
		/// </summary>
		public static string ProjectValidationComponentPowerConsumtion
		{
			get
			{
				return ResourceManager.GetString( "ProjectValidationComponentPowerConsumtion", resourceCulture );
			}
		}
		public static string ProjectValidationDuringCommissioningFailed
		{
			get
			{
				return ResourceManager.GetString( "ProjectValidationDuringCommissioningFailed", resourceCulture );
			}
		}
		public static string ProjectValidationLogicalNameIsEmpty
		{
			get
			{
				return ResourceManager.GetString( "ProjectValidationLogicalNameIsEmpty", resourceCulture );
			}
		}
		/// <summary>
		/// The ProjectWasCreated variants are independent keys. The suffix only selects a different
		/// entry and does not change how the lookup runs.
		/// </summary>
		public static string ProjectWasCreated
		{
			get
			{
				return ResourceManager.GetString( "ProjectWasCreated", resourceCulture );
			}
		}
		public static string ProjectWasCreatedCreateCopy
		{
			get
			{
				return ResourceManager.GetString( "ProjectWasCreatedCreateCopy", resourceCulture );
			}
		}
		public static string ProjectWasCreatedDeviceUpdate
		{
			get
			{
				return ResourceManager.GetString( "ProjectWasCreatedDeviceUpdate", resourceCulture );
			}
		}
		public static string ProjectWasCreatedIncompatible
		{
			get
			{
				return ResourceManager.GetString( "ProjectWasCreatedIncompatible", resourceCulture );
			}
		}
		public static string ProjectWasCreatedPackageMissing
		{
			get
			{
				return ResourceManager.GetString( "ProjectWasCreatedPackageMissing", resourceCulture );
			}
		}
		/// <summary>
		/// Properties and Property are ordinary member names of this class. Each returns its own
		/// entry with no link between the two.
		/// </summary>
		public static string Properties
		{
			get
			{
				return ResourceManager.GetString( "Properties", resourceCulture );
			}
		}
		public static string Property
		{
			get
			{
				return ResourceManager.GetString( "Property", resourceCulture );
			}
		}
		/// <summary>
		/// The QueueHandler texts are plain lookups. Nothing here inspects any queue or device
		/// state.
		/// </summary>
		public static string QueueHandlerDeviceDeleted
		{
			get
			{
				return ResourceManager.GetString( "QueueHandlerDeviceDeleted", resourceCulture );
			}
		}
		public static string QueueHandlerDeviceNotPaired
		{
			get
			{
				return ResourceManager.GetString( "QueueHandlerDeviceNotPaired", resourceCulture );
			}
		}
		public static string QueueHandlerDeviceOffline
		{
			get
			{
				return ResourceManager.GetString( "QueueHandlerDeviceOffline", resourceCulture );
			}
		}
		/// <summary>
		/// Each QuickNavigation entry resolves on its own. The "BackTo" texts can fall back to
		/// neutral resources independently of each other.
		/// </summary>
		public static string QuickNavigationBackToAlarmOverview
		{
			get
			{
				return ResourceManager.GetString( "QuickNavigationBackToAlarmOverview", resourceCulture );
			}
		}
		public static string QuickNavigationBackToLogicOverview
		{
			get
			{
				return ResourceManager.GetString( "QuickNavigationBackToLogicOverview", resourceCulture );
			}
		}
		public static string QuickNavigationBackToProjectOverview
		{
			get
			{
				return ResourceManager.GetString( "QuickNavigationBackToProjectOverview", resourceCulture );
			}
		}
		public static string QuickNavigationProjectFunctionsMenuName
		{
			get
			{
				return ResourceManager.GetString( "QuickNavigationProjectFunctionsMenuName", resourceCulture );
			}
		}
		public static string ReadOutBtnText
		{
			get
			{
				return ResourceManager.GetString( "ReadOutBtnText", resourceCulture );
			}
		}
		/// <summary>
		/// The ReadProjectFromVisuMaster button, dialog and message texts come from three keys that
		/// share a prefix. Each key must exist on its own.
		/// </summary>
		public static string ReadProjectFromVisuMasterButton
		{
			get
			{
				return ResourceManager.GetString( "ReadProjectFromVisuMasterButton", resourceCulture );
			}
		}
		public static string ReadProjectFromVisuMasterDialog
		{
			get
			{
				return ResourceManager.GetString( "ReadProjectFromVisuMasterDialog", resourceCulture );
			}
		}
		public static string ReadProjectFromVisuMasterMessage
		{
			get
			{
				return ResourceManager.GetString( "ReadProjectFromVisuMasterMessage", resourceCulture );
			}
		}
		/// <summary>
		/// Error-detail texts such as this one are returned unformatted. If an entry holds
		/// placeholders, filling them in is up to the caller.
		/// </summary>
		public static string RebootDeviceErrorDetail
		{
			get
			{
				return ResourceManager.GetString( "RebootDeviceErrorDetail", resourceCulture );
			}
		}
		public static string ReceiveTimeoutMessage
		{
			get
			{
				return ResourceManager.GetString( "ReceiveTimeoutMessage", resourceCulture );
			}
		}
		public static string Reception
		{
			get
			{
				return ResourceManager.GetString( "Reception", resourceCulture );
			}
		}
		public static string ReleasedUpdatesRunDownloadFailed
		{
			get
			{
				return ResourceManager.GetString( "ReleasedUpdatesRunDownloadFailed", resourceCulture );
			}
		}
		public static string ReleasedUpdatesRunDownloadSucceeded
		{
			get
			{
				return ResourceManager.GetString( "ReleasedUpdatesRunDownloadSucceeded", resourceCulture );
			}
		}
		public static string RemoteAccess
		{
			get
			{
				return ResourceManager.GetString( "RemoteAccess", resourceCulture );
			}
		}
		public static string RemoteAlarmListView
		{
			get
			{
				return ResourceManager.GetString( "RemoteAlarmListView", resourceCulture );
			}
		}
		/// <summary>
		/// The interval appears only inside the key. Reading RemoteAlarmRoutineCallEvery3Days
		/// returns that entry's text, and no duration is parsed or computed from the "3".
		/// </summary>
		public static string RemoteAlarmRoutineCallEvery24Hours
		{
			get
			{
				return ResourceManager.GetString( "RemoteAlarmRoutineCallEvery24Hours", resourceCulture );
			}
		}
		public static string RemoteAlarmRoutineCallEvery3Days
		{
			get
			{
				return ResourceManager.GetString( "RemoteAlarmRoutineCallEvery3Days", resourceCulture );
			}
		}
		/// <summary>
		/// The interval is spelled out as "FiveHours" here, while other keys use digits such as
		/// "24Hours". The lookup uses each key exactly as written.
		/// </summary>
		public static string RemoteAlarmRoutineCallEveryFiveHours
		{
			get
			{
				return ResourceManager.GetString( "RemoteAlarmRoutineCallEveryFiveHours", resourceCulture );
			}
		}
		public static string RemoteAlarmRoutineCallEveryHour
		{
			get
			{
				return ResourceManager.GetString( "RemoteAlarmRoutineCallEveryHour", resourceCulture );
			}
		}
		public static string RemoteAlarmRoutineCallEveryTenMinutes
		{
			get
			{
				return ResourceManager.GetString( "RemoteAlarmRoutineCallEveryTenMinutes", resourceCulture );
			}
		}
		/// <summary>
		/// RemoteAlarmValidation texts carry no validation logic. They only return the stored
		/// message for whichever check the caller runs.
		/// </summary>
		public static string RemoteAlarmValidationNameAlreadyExists
		{
			get
			{
				return ResourceManager.GetString( "RemoteAlarmValidationNameAlreadyExists", resourceCulture );
			}
		}
		public static string RemoteAlarmValidationNameIsEmpty
		{
			get
			{
				return ResourceManager.GetString( "RemoteAlarmValidationNameIsEmpty", resourceCulture );
			}
		}
		public static string RemoteConnectionEstablished
		{
			get
			{
				return ResourceManager.GetString( "RemoteConnectionEstablished", resourceCulture );
			}
		}
		/// <summary>
		/// Datapointlist is written with a lowercase l in the key, and the resource entry must use
		/// the same casing.
		/// </summary>
		public static string RemoveGroupByTextForDeviceDatapointlist
		{
			get
			{
				return ResourceManager.GetString( "RemoveGroupByTextForDeviceDatapointlist", resourceCulture );
			}
		}
		public static string RenameSelectedLocations
		{
			get
			{
				return ResourceManager.GetString( "RenameSelectedLocations", resourceCulture );
			}
		}
		public static string RepeaterWireless
		{
			get
			{
				return ResourceManager.GetString( "RepeaterWireless", resourceCulture );
			}
		}
		public static string ReportingDataType
		{
			get
			{
				return ResourceManager.GetString( "ReportingDataType", resourceCulture );
			}
		}
		/// <summary>
		/// ReportingDataType and ReportingDataTypeKnx are separate keys. The suffix selects a
		/// different entry, not a variant of the same one.
		/// </summary>
		public static string ReportingDataTypeKnx
		{
			get
			{
				return ResourceManager.GetString( "ReportingDataTypeKnx", resourceCulture );
			}
		}
		public static string ReportingReadGa
		{
			get
			{
				return ResourceManager.GetString( "ReportingReadGa", resourceCulture );
			}
		}
		public static string ReportingWriteGa
		{
			get
			{
				return ResourceManager.GetString( "ReportingWriteGa", resourceCulture );
			}
		}
		/// <summary>
		/// The ResetConfiguration, ResetConfigurationHeader and ResetConfigurationWarning texts are
		/// three separate lookups that share only a prefix.
		/// </summary>
		public static string ResetConfiguration
		{
			get
			{
				return ResourceManager.GetString( "ResetConfiguration", resourceCulture );
			}
		}
		public static string ResetConfigurationHeader
		{
			get
			{
				return ResourceManager.GetString( "ResetConfigurationHeader", resourceCulture );
			}
		}
		public static string ResetConfigurationWarning
		{
			get
			{
				return ResourceManager.GetString( "ResetConfigurationWarning", resourceCulture );
			}
		}
		public static string Resident
		{
			get
			{
				return ResourceManager.GetString( "Resident", resourceCulture );
			}
		}
		public static string Residents
		{
			get
			{
				return ResourceManager.GetString( "Residents", resourceCulture );
			}
		}
		/// <summary>
		/// The content and header keys both end in "Modifiedsettings" with a lowercase s. They must
		/// keep that casing to match the entries.
		/// </summary>
		public static string RestartContentAfterModifiedsettings
		{
			get
			{
				return ResourceManager.GetString( "RestartContentAfterModifiedsettings", resourceCulture );
			}
		}
		public static string RestartObvobexIsNecessary
		{
			get
			{
				return ResourceManager.GetString( "RestartObvobexIsNecessary", resourceCulture );
			}
		}
		public static string RestartHeaderAfterModifiedsettings
		{
			get
			{
				return ResourceManager.GetString( "RestartHeaderAfterModifiedsettings", resourceCulture );
			}
		}
		public static string Room
		{
			get
			{
				return ResourceManager.GetString( "Room", resourceCulture );
			}
		}
		public static string Rooms
		{
			get
			{
				return ResourceManager.GetString( "Rooms", resourceCulture );
			}
		}
		/// <summary>
		/// The SaveLoginCredentials group returns button, information and warning texts from five
		/// separate keys. Nothing here saves or reads any credential.
		/// </summary>
		public static string SaveLoginCredentialsButton
		{
			get
			{
				return ResourceManager.GetString( "SaveLoginCredentialsButton", resourceCulture );
			}
		}
		public static string SaveLoginCredentialsInformation
		{
			get
			{
				return ResourceManager.GetString( "SaveLoginCredentialsInformation", resourceCulture );
			}
		}
		public static string SaveLoginCredentialsInformationHeader
		{
			get
			{
				return ResourceManager.GetString( "SaveLoginCredentialsInformationHeader", resourceCulture );
			}
		}
		public static string SaveLoginCredentialsWarning
		{
			get
			{
				return ResourceManager.GetString( "SaveLoginCredentialsWarning", resourceCulture );
			}
		}
		public static string SaveLoginCredentialsWarningHeader
		{
			get
			{
				return ResourceManager.GetString( "SaveLoginCredentialsWarningHeader", resourceCulture );
			}
		}
		/// <summary>
		/// The ScanAppTitle keys use an underscore before their suffix. Each of the three resolves
		/// on its own.
		/// </summary>
		public static string ScanAppTitle_SelsatiaDeviceKey
		{
			get
			{
				return ResourceManager.GetString( "ScanAppTitle_SelsatiaDeviceKey", resourceCulture );
			}
		}
		public static string ScanAppTitle_InitialDevicePassword
		{
			get
			{
				return ResourceManager.GetString( "ScanAppTitle_InitialDevicePassword", resourceCulture );
			}
		}
		public static string ScanAppTitle_KnxDeviceCertificate
		{
			get
			{
				return ResourceManager.GetString( "ScanAppTitle_KnxDeviceCertificate", resourceCulture );
			}
		}
		public static string Scenes
		{
			get
			{
				return ResourceManager.GetString( "Scenes", resourceCulture );
			}
		}
		public static string SceneSetting
		{
			get
			{
				return ResourceManager.GetString( "SceneSetting", resourceCulture );
			}
		}
		public static string SchemaValidation
		{
			get
			{
				return ResourceManager.GetString( "SchemaValidation", resourceCulture );
			}
		}
		/// <summary>
		/// Each Sda-prefixed property is a plain lookup with its own key. Connect and disconnect
		/// texts, for example, come from unrelated entries.
		/// </summary>
		public static string SdaAccessGroupDisabled
		{
			get
			{
				return ResourceManager.GetString( "SdaAccessGroupDisabled", resourceCulture );
			}
		}
		public static string SdaAlreadyConfigured
		{
			get
			{
				return ResourceManager.GetString( "SdaAlreadyConfigured", resourceCulture );
			}
		}
		public static string SdaAuthenticationFailed
		{
			get
			{
				return ResourceManager.GetString( "SdaAuthenticationFailed", resourceCulture );
			}
		}
		public static string SdaConnect
		{
			get
			{
				return ResourceManager.GetString( "SdaConnect", resourceCulture );
			}
		}
		public static string SdaConnectionFailed
		{
			get
			{
				return ResourceManager.GetString( "SdaConnectionFailed", resourceCulture );
			}
		}
		public static string SdaDisconnect
		{
			get
			{
				return ResourceManager.GetString( "SdaDisconnect", resourceCulture );
			}
		}
		public static string SdaHelpText
		{
			get
			{
				return ResourceManager.GetString( "SdaHelpText", resourceCulture );
			}
		}
		public static string SdaInternalError
		{
			get
			{
				return ResourceManager.GetString( "SdaInternalError", resourceCulture );
			}
		}
		/// <summary>
		/// The timeout texts here and in ReceiveTimeoutMessage are separate entries. The getter
		/// does not apply or measure any timeout.
		/// </summary>
		public static string SdaRemoteTimeout
		{
			get
			{
				return ResourceManager.GetString( "SdaRemoteTimeout", resourceCulture );
			}
		}
		public static string SdaServiceNotConnected
		{
			get
			{
				return ResourceManager.GetString( "SdaServiceNotConnected", resourceCulture );
			}
		}
		public static string SearchDevices
		{
			get
			{
				return ResourceManager.GetString( "SearchDevices", resourceCulture );
			}
		}
		public static string Searching
		{
			get
			{
				return ResourceManager.GetString( "Searching", resourceCulture );
			}
		}
		public static string SecondFloor
		{
			get
			{
				return ResourceManager.GetString( "SecondFloor", resourceCulture );
			}
		}
		public static string Security
		{
			get
			{
				return ResourceManager.GetString( "Security", resourceCulture );
			}
		}
		/// <summary>
		/// The digit is part of the key only. SecurityArea3 reads the entry named SecurityArea3,
		/// and nothing is derived from the number.
		/// </summary>
		public static string SecurityArea2
		{
			get
			{
				return ResourceManager.GetString( "SecurityArea2", resourceCulture );
			}
		}
		public static string SecurityArea3
		{
			get
			{
				return ResourceManager.GetString( "SecurityArea3", resourceCulture );
			}
		}
		public static string SecurityArea4
		{
			get
			{
				return ResourceManager.GetString( "SecurityArea4", resourceCulture );
			}
		}
		public static string SecurityGuard
		{
			get
			{
				return ResourceManager.GetString( "SecurityGuard", resourceCulture );
			}
		}
		public static string SecurityInfoHint
		{
			get
			{
				return ResourceManager.GetString( "SecurityInfoHint", resourceCulture );
			}
		}
		public static string Sequences
		{
			get
			{
				return ResourceManager.GetString( "Sequences", resourceCulture );
			}
		}
		public static string ServiceNotAvailable
		{
			get
			{
				return ResourceManager.GetString( "ServiceNotAvailable", resourceCulture );
			}
		}
		/// <summary>
		/// The two ServiceNotAvailableHelp texts are looked up separately from ServiceNotAvailable.
		/// A caller combining them makes three lookups.
		/// </summary>
		public static string ServiceNotAvailableHelpSupportContact
		{
			get
			{
				return ResourceManager.GetString( "ServiceNotAvailableHelpSupportContact", resourceCulture );
			}
		}
		public static string ServiceNotAvailableHelpTryFollowing
		{
			get
			{
				return ResourceManager.GetString( "ServiceNotAvailableHelpTryFollowing", resourceCulture );
			}
		}
		public static string SetDeviceConfigErrorDetail
		{
			get
			{
				return ResourceManager.GetString( "SetDeviceConfigErrorDetail", resourceCulture );
			}
		}
		public static string SettingsPage
		{
			get
			{
				return ResourceManager.GetString( "SettingsPage", resourceCulture );
			}
		}
		/// <summary>
		/// SeveralLicensesAdded returns one fixed entry. Any count a caller wants to show is not
		/// supplied through this property.
		/// </summary>
		public static string SeveralLicensesAdded
		{
			get
			{
				return ResourceManager.GetString( "SeveralLicensesAdded", resourceCulture );
			}
		}
		public static string SideBarMultipleSelection
		{
			get
			{
				return ResourceManager.GetString( "SideBarMultipleSelection", resourceCulture );
			}
		}
		/// <summary>
		/// The wired and wireless siren texts use four distinct keys. The "Wireless" suffix selects
		/// another entry and is not appended at run time.
		/// </summary>
		public static string SirenIndoor
		{
			get
			{
				return ResourceManager.GetString( "SirenIndoor", resourceCulture );
			}
		}
		public static string SirenIndoorWireless
		{
			get
			{
				return ResourceManager.GetString( "SirenIndoorWireless", resourceCulture );
			}
		}
		public static string SirenOutdoor
		{
			get
			{
				return ResourceManager.GetString( "SirenOutdoor", resourceCulture );
			}
		}
		public static string SirenOutdoorWireless
		{
			get
			{
				return ResourceManager.GetString( "SirenOutdoorWireless", resourceCulture );
			}
		}
		/// <summary>
		/// The two SlotTableItem tooltip keys differ only in "No" versus "Show". Each must exist
		/// with exactly that wording.
		/// </summary>
		public static string SlotTableItemNoParameterConfigurationToolTipText
		{
			get
			{
				return ResourceManager.GetString( "SlotTableItemNoParameterConfigurationToolTipText", resourceCulture );
			}
		}
		public static string SlotTableItemShowParameterConfigurationToolTipText
		{
			get
			{
				return ResourceManager.GetString( "SlotTableItemShowParameterConfigurationToolTipText", resourceCulture );
			}
		}
		/// <summary>
		/// The three Small…Header texts come from separate keys, even though they look alike.
		/// </summary>
		public static string SmallDeviceDataPointHeader
		{
			get
			{
				return ResourceManager.GetString( "SmallDeviceDataPointHeader", resourceCulture );
			}
		}
		public static string SmallInternalDataPointsHeader
		{
			get
			{
				return ResourceManager.GetString( "SmallInternalDataPointsHeader", resourceCulture );
			}
		}
		public static string SmallKnxDataPointListHeader
		{
			get
			{
				return ResourceManager.GetString( "SmallKnxDataPointListHeader", resourceCulture );
			}
		}
		public static string SmartHomeAppNotInstalledDialogDescription
		{
			get
			{
				return ResourceManager.GetString( "SmartHomeAppNotInstalledDialogDescription", resourceCulture );
			}
		}
		public static string SmartHomeAppNotInstalledDialogTitle
		{
			get
			{
				return ResourceManager.GetString( "SmartHomeAppNotInstalledDialogTitle", resourceCulture );
			}
		}
		public static string SmartHomeAppTileName
		{
			get
			{
				return ResourceManager.GetString( "SmartHomeAppTileName", resourceCulture );
			}
		}
		public static string SmokeDetectorWireless
		{
			get
			{
				return ResourceManager.GetString( "SmokeDetectorWireless", resourceCulture );
			}
		}
		public static string SomeDatapointsMayNotShowValues
		{
			get
			{
				return ResourceManager.GetString( "SomeDatapointsMayNotShowValues", resourceCulture );
			}
		}
		/// <summary>
		/// The Sortitem keys use a lowercase i. Under default case-sensitive matching,
		/// "SortItemAlphabetic" would not be found.
		/// </summary>
		public static string SortitemAlphabetic
		{
			get
			{
				return ResourceManager.GetString( "SortitemAlphabetic", resourceCulture );
			}
		}
		public static string SortitemCreationDate
		{
			get
			{
				return ResourceManager.GetString( "SortitemCreationDate", resourceCulture );
			}
		}
		public static string SortitemLastUsed
		{
			get
			{
				return ResourceManager.GetString( "SortitemLastUsed", resourceCulture );
			}
		}
		public static string Stairs
		{
			get
			{
				return ResourceManager.GetString( "Stairs", resourceCulture );
			}
		}
		public static string StandardSizeString
		{
			get
			{
				return ResourceManager.GetString( "StandardSizeString", resourceCulture );
			}
		}
		public static string StartFirmwareUpdate
		{
			get
			{
				return ResourceManager.GetString( "StartFirmwareUpdate", resourceCulture );
			}
		}
		public static string StoreRoom
		{
			get
			{
				return ResourceManager.GetString( "StoreRoom", resourceCulture );
			}
		}
		public static string SubComponent
		{
			get
			{
				return ResourceManager.GetString( "SubComponent", resourceCulture );
			}
		}
		public static string SubnetMask
		{
			get
			{
				return ResourceManager.GetString( "SubnetMask", resourceCulture );
			}
		}
		/// <summary>
		/// The key is svSE in exactly this case. The property name keeps the same lowercase start
		/// so that it matches.
		/// </summary>
		public static string svSE
		{
			get
			{
				return ResourceManager.GetString( "svSE", resourceCulture );
			}
		}
		public static string Switching
		{
			get
			{
				return ResourceManager.GetString( "Switching", resourceCulture );
			}
		}
		public static string SwitchTime
		{
			get
			{
				return ResourceManager.GetString( "SwitchTime", resourceCulture );
			}
		}
		public static string Symbol
		{
			get
			{
				return ResourceManager.GetString( "Symbol", resourceCulture );
			}
		}
		/// <summary>
		/// A member named System shadows the System namespace inside this class. Any code in this
		/// class that names that namespace must write global::System.
		/// </summary>
		public static string System
		{
			get
			{
				return ResourceManager.GetString( "System", resourceCulture );
			}
		}
		public static string SystemKnxSyriTroDisplayTitle
		{
			get
			{
				return ResourceManager.GetString( "SystemKnxSyriTroDisplayTitle", resourceCulture );
			}
		}
		public static string SystemKnxSyriTroTitle
		{
			get
			{
				return ResourceManager.GetString( "SystemKnxSyriTroTitle", resourceCulture );
			}
		}
		/// <summary>
		/// Each SystemTag key maps to its own entry. The suffix is part of the name only and is not
		/// parsed or checked.
		/// </summary>
		public static string SystemTagAlarm
		{
			get
			{
				return ResourceManager.GetString( "SystemTagAlarm", resourceCulture );
			}
		}
		public static string SystemTagDcs
		{
			get
			{
				return ResourceManager.GetString( "SystemTagDcs", resourceCulture );
			}
		}
		public static string SystemTagDt
		{
			get
			{
				return ResourceManager.GetString( "SystemTagDt", resourceCulture );
			}
		}
		public static string SystemTagGeneric
		{
			get
			{
				return ResourceManager.GetString( "SystemTagGeneric", resourceCulture );
			}
		}
		public static string SystemTagKnx
		{
			get
			{
				return ResourceManager.GetString( "SystemTagKnx", resourceCulture );
			}
		}
		public static string SystemTagSda
		{
			get
			{
				return ResourceManager.GetString( "SystemTagSda", resourceCulture );
			}
		}
		public static string SystemTagUndefined
		{
			get
			{
				return ResourceManager.GetString( "SystemTagUndefined", resourceCulture );
			}
		}
		/// <summary>
		/// TasksAreStillRunning returns text only. It does not query any running task.
		/// </summary>
		public static string TasksAreStillRunning
		{
			get
			{
				return ResourceManager.GetString( "TasksAreStillRunning", resourceCulture );
			}
		}
		public static string TechnicalContact
		{
			get
			{
				return ResourceManager.GetString( "TechnicalContact", resourceCulture );
			}
		}
		public static string TechnicalContactWireless
		{
			get
			{
				return ResourceManager.GetString( "TechnicalContactWireless", resourceCulture );
			}
		}
		public static string TelerikCopyrightInfo
		{
			get
			{
				return ResourceManager.GetString( "TelerikCopyrightInfo", resourceCulture );
			}
		}
		/// <summary>
		/// In the TemplateName4 keys the digit is a literal part of the name.
		/// TemplateName4SwitchTime and TemplateName4SwitchTimeSet are distinct keys even though one
		/// name starts with the other.
		/// </summary>
		public static string TemplateName4SceneSet
		{
			get
			{
				return ResourceManager.GetString( "TemplateName4SceneSet", resourceCulture );
			}
		}
		public static string TemplateName4SwitchTime
		{
			get
			{
				return ResourceManager.GetString( "TemplateName4SwitchTime", resourceCulture );
			}
		}
		public static string TemplateName4SwitchTimeSet
		{
			get
			{
				// This getter looks up its key with resourceCulture in the same way as every
				// getter above, so it follows the same fallback chain and returns null when the
				// key is missing.
				return ResourceManager.GetString( "TemplateName4SwitchTimeSet", resourceCulture );
			}
		}
	}
}
