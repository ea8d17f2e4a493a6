using Selsatia.Sollemex.Universal.Converter;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// The feature enumeration.
    /// </summary>
    public enum FeatureEnum
    {
        /// <summary>
        /// The project data host.
        /// </summary>
        ProjectDataHost,

        /// <summary>
        /// The project data reset.
        /// </summary>
        ProjectDataReset,

        /// <summary>
        /// The project safe.
        /// </summary>
        ProjectSafe,

        /// <summary>
        /// The configuration reset.
        /// </summary>
        ConfigurationReset,

        /// <summary>
        /// The factory reset.
        /// </summary>
        FactoryReset,

        /// <summary>
        /// The knx data points can persist value.
        /// </summary>
        KnxDataPointsCanPersistValue,

        /// <summary>
        /// The var data points can persist value.
        /// </summary>
        VarDataPointsCanPersistValue,

        /// <summary>
        /// The device intercom is supported.
        /// </summary>
        DeviceIntercomIsSupported,

        /// <summary>
        /// The read foreign bus configuration.
        /// </summary>
        ReadForeignBusConfiguration,

        /// <summary>
        /// The visu for all.
        /// </summary>
        VisuForAll,

        /// <summary>
        /// The hide app data reset.
        /// </summary>
        HideAppDataReset,

        /// <summary>
        /// The app data reset on download.
        /// </summary>
        AppDataResetOnDownload,

        /// <summary>
        /// The device data point knx integration.
        /// </summary>
        DeviceDataPointKnxIntegration,

        /// <summary>
        /// The set datetime on commissioning.
        /// </summary>
        SetDateTimeOnCommissioning,

        /// <summary>
        /// The alarm gsm module support.
        /// </summary>
        AlarmGsmModuleSupport,

        /// <summary>
        /// The license support.
        /// </summary>
        LicenseSupport,

        /// <summary>
        /// No project download after comissioning.
        /// </summary>
        SkipDownloadProject,

        /// <summary>
        /// The download device settings.
        /// </summary>
        DownloadDeviceSettings,

        /// <summary>
        /// The no visu host.
        /// </summary>
        NoVisuHost,

        /// <summary>
        /// The driver random timer support.
        /// </summary>
        RandomTimerSupport,

        /// <summary>
        /// The licensable functions quantity support.
        /// </summary>
        LicensableFunctionsQuantitySupport,

        /// <summary>
        /// The licensable datapoints quantity support.
        /// </summary>
        LicensableDatapointsQuantitySupport,

        /// <summary>
        /// The temperature profile support.
        /// </summary>
        ProfileTemperatureSupport,

        /// <summary>
        /// The device is a Selsatia One.
        /// </summary>
        SyriTro,

        /// <summary>
        /// The device is only useable for Selsatia One.
        /// </summary>
        SyriTroOnly,

        /// <summary>
        /// The auto backup after commissioning.
        /// </summary>
        AutoBackupAfterCommissioning,

        /// <summary>
        /// The device supports merging channels on project level
        /// </summary>
        MergeAfterCommissioning,

        /// <summary>
        /// The device does not need a merge due to configuration functionality located on this device.
        /// </summary>
        SkipNeedlessMerge,

        /// <summary>
        /// The device contains the feature master TFT.
        /// </summary>
        FeatureMaster,

        /// <summary>
        /// The device supports the generation and posting of usage statistics.
        /// </summary>
        UsageStatisticsForwarding,
        EhVisuMaster,
        ReportsVisuMasterCouplings,
        VisualisationMasterSoftware,
        RandomizedTime,
        AppDataUpload,
        ApplyCommissioningPackage,
        PrepareCommissioningPackage,
        InternalProjectBackup,
        AutomaticProjectBackup,
        Backup,
        CommissioningSnapshot,
        DeleteAppFeature,
        DeleteApplicationData,
        DeviceSettings,
        ProjectLessDownloadSupported,
        TimeFormatting,
        KnxFunctionBlocksWizard,
        KnxSceneSlots,
        DevicesIP,
        CentralFunction,
        IpConfigurationBySystemAccessPointModeStatic,
        IpConfigurationBySystemAccessPointModeDynamic,
        PowerOnValue,
        TerminalAndChannelDescriptions,
        IndividualAddressConfigurationByEts,
        Light,
        BlindRollerShutter,
        NumericalInput,
        CallReceiver
    }
}
