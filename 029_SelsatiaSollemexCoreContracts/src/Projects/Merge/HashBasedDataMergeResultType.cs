namespace Selsatia.Sollemex.Core.Contracts.Projects.Merge
{
    /// <summary>
    /// Result of a hash-based merge between a device project and the cloud project.
    /// DeviceProjectNewer signals that the device holds the more current data.
    /// </summary>
    public enum HashBasedDataMergeResultType
    {
        /// <summary>
        /// Everything ok
        /// </summary>
        Ok,

        /// <summary>
        /// The device project is more current than the cloud solution
        /// </summary>
        DeviceProjectNewer,

        /// <summary>
        /// The merge operation has been skipped
        /// </summary>
        Skipped,

        /// <summary>
        /// The merge operation has been canceled
        /// </summary>
        Canceled,
        Success,
        Merged,
        Nop,
        ObvobexOutdated,
        RunningProjectIsNewer,
        UserCanceledMerge,
        FeatureToggleRuntimeViewSkipMerge
    }
}
