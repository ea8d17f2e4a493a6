namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines a KNX datapoint.
    /// </summary>
    public interface IPackageKnxDataPointModel : IPackageDataPointModel
    {
        /// <summary>
        /// Gets a value indicating whether [save value].
        /// </summary>
        /// <value>
        /// The save value.
        /// </value>
        bool SaveValue { get; }

        /// <summary>
        /// Gets the data point type.
        /// </summary>
        /// <value>
        /// The data point type.
        /// </value>
        string DataPointType { get; }
    }
}
