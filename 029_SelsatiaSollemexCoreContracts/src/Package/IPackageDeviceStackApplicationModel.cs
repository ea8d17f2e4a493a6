namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Device stack application package information model.
    /// </summary>
    public interface IPackageDeviceStackApplicationModel
    {
        /// <summary>
        /// Gets the number of datapoints per embedded sub device.
        /// </summary>
        /// <value>
        /// The count.
        /// </value>
        int DataPointsPerDevice { get; }

        /// <summary>
        /// Gets value of unlicensed max datapoint count by LicenseType - standalone.
        /// </summary>
        /// <value>
        /// The unlicensed max datapoint count.
        /// </value>
        int UnlicensedMaxDatapointCount { get; }
    }
}
