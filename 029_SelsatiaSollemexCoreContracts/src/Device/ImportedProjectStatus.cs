namespace Selsatia.Sollemex.Core.Contracts.Device
{
    /// <summary>
    /// The order of the members sets their numeric values, so inserting one changes the values of
    /// those after it.
    /// </summary>
    public enum ImportedProjectStatus
    {
        /// <summary>
        ///     Project could not be downloaded due to a connection problem
        /// </summary>
        ConnectionException,

        /// <summary>
        ///     Project was downloaded successfully
        /// </summary>
        Success,

        /// <summary>
        ///     Project exists but an import is not possible on this device
        ///     no objects where imported
        /// </summary>
        NotCapable,

        /// <summary>
        ///     Project is not present on this specific device
        /// </summary>
        NotFound,

        /// <summary>
        ///     Project is locked by another installer
        ///     no objects where imported
        /// </summary>
        Locked,

        /// <summary>
        ///     Project file not available or corrupt
        /// </summary>
        NotAvailable,

        /// <summary>
        ///     This device has not the same project-container version as the active project container
        /// </summary>
        VersionMismatch,
        /// <summary>
        /// Added without a description; the names are the only guide to their meaning.
        /// </summary>
        MissingFirmware,
        NoContentForCommissioningGuid,

        /// <summary>
        /// The project could not be fetched for another reason than those above (for example an unexpected error).
        /// </summary>
        None
    }
}
