namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;

    /// <summary>
    /// Interface contract for the KNX data point producer
    /// </summary>
    public interface IKnxDataPointProducer
    {
        /// <summary>
        /// Updates the data point by type.
        /// </summary>
        /// <param name="knxDataPointModel">
        /// The KNX data point model.
        /// </param>
        /// <param name="dataPointValueTypeInfo">
        /// The data point value type info.
        /// </param>
        /// <param name="childOfDevice">
        /// The child of device.
        /// </param>
        void UpdateDataPointByType(IKnxDataPointModel knxDataPointModel, IKnxDataPointTypeInfo dataPointValueTypeInfo, IServiceObject childOfDevice);
    }
}
