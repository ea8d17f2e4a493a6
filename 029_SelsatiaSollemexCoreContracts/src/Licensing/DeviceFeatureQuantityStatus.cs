namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    /// <summary>
    /// Representing the status of the device feature license, since there were too many functions created for a single device model.
    /// </summary>
    public enum DeviceFeatureQuantityStatus
    {
        /// <summary>
        /// Everything is fine, the device has not reached any threshold value (warning or upper limit).
        /// </summary>
        Ok,

        /// <summary>
        /// The current feature count is close to the limit (warning).
        /// </summary>
        AlmostReached,

        /// <summary>
        /// The current feature count is at limit (error).
        /// </summary>
        Reached,

        /// <summary>
        /// The current feature count exceeds the limit (error).
        /// </summary>
        Exceeded,

        /// <summary>
        /// The current feature count is at the maximum (error).
        /// </summary>
        MaxReached,
        Invalid
    }
}
