namespace Selsatia.Sollemex.Resources {
    /// <summary>
    ///   Texts the views and services look up that the other pieces of this class do not hold.
    /// </summary>
    public partial class Resources {
        public static string ActionMessageChannelAdded {
            get {
                return ResourceManager.GetString("ActionMessageChannelAdded", resourceCulture);
            }
        }
        
        public static string ActionMessagePaired {
            get {
                return ResourceManager.GetString("ActionMessagePaired", resourceCulture);
            }
        }
        
        public static string ChangePasswordErrorIncorrectPasswordLength {
            get {
                return ResourceManager.GetString("ChangePasswordErrorIncorrectPasswordLength", resourceCulture);
            }
        }
        
        public static string CloseDialogTitle_CloseObvobex {
            get {
                return ResourceManager.GetString("CloseDialogTitle_CloseObvobex", resourceCulture);
            }
        }
        
        public static string CloseDialogTitle_CloseProject {
            get {
                return ResourceManager.GetString("CloseDialogTitle_CloseProject", resourceCulture);
            }
        }
        
        public static string ConfigureSda {
            get {
                return ResourceManager.GetString("ConfigureSda", resourceCulture);
            }
        }
        
        public static string ControlCabinetWizardTemplateDescription {
            get {
                return ResourceManager.GetString("ControlCabinetWizardTemplateDescription", resourceCulture);
            }
        }
        
        public static string ControlCabinetWizardTemplateTitle {
            get {
                return ResourceManager.GetString("ControlCabinetWizardTemplateTitle", resourceCulture);
            }
        }
        
        public static string DeviceFeatureLicensingDialogActive {
            get {
                return ResourceManager.GetString("DeviceFeatureLicensingDialogActive", resourceCulture);
            }
        }
        
        public static string DeviceFeatureLicensingDialogBuyLicense {
            get {
                return ResourceManager.GetString("DeviceFeatureLicensingDialogBuyLicense", resourceCulture);
            }
        }
        
        public static string DeviceFeatureLicensingDialogClose {
            get {
                return ResourceManager.GetString("DeviceFeatureLicensingDialogClose", resourceCulture);
            }
        }
        
        public static string DeviceFeatureLicensingDialogDatapoints {
            get {
                return ResourceManager.GetString("DeviceFeatureLicensingDialogDatapoints", resourceCulture);
            }
        }
        
        public static string DeviceFeatureLicensingDialogFunctions {
            get {
                return ResourceManager.GetString("DeviceFeatureLicensingDialogFunctions", resourceCulture);
            }
        }
        
        public static string DeviceFeatureLicensingDialogHeader {
            get {
                return ResourceManager.GetString("DeviceFeatureLicensingDialogHeader", resourceCulture);
            }
        }
        
        public static string DeviceFeatureLicensingDialogLimitAlmostReachedHeader {
            get {
                return ResourceManager.GetString("DeviceFeatureLicensingDialogLimitAlmostReachedHeader", resourceCulture);
            }
        }
        
        public static string DeviceFeatureLicensingDialogLimitExceededHeader {
            get {
                return ResourceManager.GetString("DeviceFeatureLicensingDialogLimitExceededHeader", resourceCulture);
            }
        }
        
        public static string DeviceFeatureLicensingDialogOverallHint {
            get {
                return ResourceManager.GetString("DeviceFeatureLicensingDialogOverallHint", resourceCulture);
            }
        }
        
        public static string DeviceFeatureLicensingDialogOverallHintAlmostExceeded {
            get {
                return ResourceManager.GetString("DeviceFeatureLicensingDialogOverallHintAlmostExceeded", resourceCulture);
            }
        }
        
        public static string DeviceFeatureLicensingDialogOverallHintExceeded {
            get {
                return ResourceManager.GetString("DeviceFeatureLicensingDialogOverallHintExceeded", resourceCulture);
            }
        }
        
        public static string DeviceFeatureLicensingDialogRefreshLicenses {
            get {
                return ResourceManager.GetString("DeviceFeatureLicensingDialogRefreshLicenses", resourceCulture);
            }
        }
        
        public static string DeviceVersionProjectDeviceVersionMismatch {
            get {
                return ResourceManager.GetString("DeviceVersionProjectDeviceVersionMismatch", resourceCulture);
            }
        }
        
        public static string FirmwareIncompatibleAction {
            get {
                return ResourceManager.GetString("FirmwareIncompatibleAction", resourceCulture);
            }
        }
        
        public static string FirmwareIncompatibleAlternativeContent {
            get {
                return ResourceManager.GetString("FirmwareIncompatibleAlternativeContent", resourceCulture);
            }
        }
        
        public static string FirmwareIncompatibleCancel {
            get {
                return ResourceManager.GetString("FirmwareIncompatibleCancel", resourceCulture);
            }
        }
        
        public static string FirmwareIncompatibleContent {
            get {
                return ResourceManager.GetString("FirmwareIncompatibleContent", resourceCulture);
            }
        }
        
        public static string FirmwareIncompatibleTitle {
            get {
                return ResourceManager.GetString("FirmwareIncompatibleTitle", resourceCulture);
            }
        }
        
        public static string GroupAddressStructureDataTypeHeaderName {
            get {
                return ResourceManager.GetString("GroupAddressStructureDataTypeHeaderName", resourceCulture);
            }
        }
        
        public static string GroupAddressStructureDataTypeKnxHeaderName {
            get {
                return ResourceManager.GetString("GroupAddressStructureDataTypeKnxHeaderName", resourceCulture);
            }
        }
        
        public static string GroupAddressStructureGaHeaderName {
            get {
                return ResourceManager.GetString("GroupAddressStructureGaHeaderName", resourceCulture);
            }
        }
        
        public static string GroupAddressStructureImportTitle {
            get {
                return ResourceManager.GetString("GroupAddressStructureImportTitle", resourceCulture);
            }
        }
        
        public static string GroupAddressStructureNameHeaderName {
            get {
                return ResourceManager.GetString("GroupAddressStructureNameHeaderName", resourceCulture);
            }
        }
        
        public static string ImportGAsTitle {
            get {
                return ResourceManager.GetString("ImportGAsTitle", resourceCulture);
            }
        }
        
        public static string ImportGroupAddressInvalidExportFileFormat {
            get {
                return ResourceManager.GetString("ImportGroupAddressInvalidExportFileFormat", resourceCulture);
            }
        }
        
        public static string ImportGroupAddressInvalidExportFileFormatHelp {
            get {
                return ResourceManager.GetString("ImportGroupAddressInvalidExportFileFormatHelp", resourceCulture);
            }
        }
        
        public static string ImportGroupAddressesExceptionText {
            get {
                return ResourceManager.GetString("ImportGroupAddressesExceptionText", resourceCulture);
            }
        }
        
        public static string InternalDataPointReportHeader {
            get {
                return ResourceManager.GetString("InternalDataPointReportHeader", resourceCulture);
            }
        }
        
        public static string KnxDatapointGaFormat {
            get {
                return ResourceManager.GetString("KnxDatapointGaFormat", resourceCulture);
            }
        }
        
        public static string KnxDatapointNameHeader {
            get {
                return ResourceManager.GetString("KnxDatapointNameHeader", resourceCulture);
            }
        }
        
        public static string KnxDatapointReadGaHeader {
            get {
                return ResourceManager.GetString("KnxDatapointReadGaHeader", resourceCulture);
            }
        }
        
        public static string KnxDatapointTypeHeader {
            get {
                return ResourceManager.GetString("KnxDatapointTypeHeader", resourceCulture);
            }
        }
        
        public static string KnxDatapointWriteGaHeader {
            get {
                return ResourceManager.GetString("KnxDatapointWriteGaHeader", resourceCulture);
            }
        }
        
        public static string MainReportHeader {
            get {
                return ResourceManager.GetString("MainReportHeader", resourceCulture);
            }
        }
        
        public static string MaximumCountOfDevicesReached {
            get {
                return ResourceManager.GetString("MaximumCountOfDevicesReached", resourceCulture);
            }
        }
        
        public static string MaximumCountOfDevicesReachedForThisTypeHeader {
            get {
                return ResourceManager.GetString("MaximumCountOfDevicesReachedForThisTypeHeader", resourceCulture);
            }
        }
        
        public static string NameOfLicense {
            get {
                return ResourceManager.GetString("NameOfLicense", resourceCulture);
            }
        }
        
        public static string ProjectConversionContent {
            get {
                return ResourceManager.GetString("ProjectConversionContent", resourceCulture);
            }
        }
        
        public static string ReportingDocumentation {
            get {
                return ResourceManager.GetString("ReportingDocumentation", resourceCulture);
            }
        }
        
        public static string ReportingName {
            get {
                return ResourceManager.GetString("ReportingName", resourceCulture);
            }
        }
        
        public static string ReportingPrintDate {
            get {
                return ResourceManager.GetString("ReportingPrintDate", resourceCulture);
            }
        }
        
        public static string ReportingProject {
            get {
                return ResourceManager.GetString("ReportingProject", resourceCulture);
            }
        }
        
        public static string ReportingSide {
            get {
                return ResourceManager.GetString("ReportingSide", resourceCulture);
            }
        }
        
        public static string ReportingValueType {
            get {
                return ResourceManager.GetString("ReportingValueType", resourceCulture);
            }
        }
        
        public static string SdaAdditionalInfoAuthentication {
            get {
                return ResourceManager.GetString("SdaAdditionalInfoAuthentication", resourceCulture);
            }
        }
        
        public static string SdaAdditionalInfoEncryption {
            get {
                return ResourceManager.GetString("SdaAdditionalInfoEncryption", resourceCulture);
            }
        }
        
        public static string SdaAdditionalInfoHelp {
            get {
                return ResourceManager.GetString("SdaAdditionalInfoHelp", resourceCulture);
            }
        }
        
        public static string SdaAdditionalInfoKeepDataPrivate {
            get {
                return ResourceManager.GetString("SdaAdditionalInfoKeepDataPrivate", resourceCulture);
            }
        }
        
        public static string SdaAdditionalInfos {
            get {
                return ResourceManager.GetString("SdaAdditionalInfos", resourceCulture);
            }
        }
        
        public static string SdaConfiguration {
            get {
                return ResourceManager.GetString("SdaConfiguration", resourceCulture);
            }
        }
        
        public static string SdaDeviceName {
            get {
                return ResourceManager.GetString("SdaDeviceName", resourceCulture);
            }
        }
        
        public static string SingleFamilyHouseWizardTemplateDescription {
            get {
                return ResourceManager.GetString("SingleFamilyHouseWizardTemplateDescription", resourceCulture);
            }
        }
        
        public static string SingleFamilyHouseWizardTemplateTitle {
            get {
                return ResourceManager.GetString("SingleFamilyHouseWizardTemplateTitle", resourceCulture);
            }
        }
        
        public static string SystemTagVisu {
            get {
                return ResourceManager.GetString("SystemTagVisu", resourceCulture);
            }
        }
        
        public static string UnknownError {
            get {
                return ResourceManager.GetString("UnknownError", resourceCulture);
            }
        }
        
        public static string ExtendedDocumentation {
            get {
                return ResourceManager.GetString("ExtendedDocumentation", resourceCulture);
            }
        }
        
        public static string messageActions_Close {
            get {
                return ResourceManager.GetString("messageActions_Close", resourceCulture);
            }
        }
    }
}
