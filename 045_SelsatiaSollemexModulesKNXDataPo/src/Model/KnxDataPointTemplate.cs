namespace Selsatia.Sollemex.Modules.KNXDataPoint.Model
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Modules.KNXDataPoint.DAL;
    using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;

    /// <summary>
    /// This class provides the built-in data for the knx data point template.
    /// </summary>
    public class KnxDataPointTemplate : DataPointTemplateBase, IKnxDataPointTemplate
    {
        /// <summary>
        /// Used in parser to set the knx dpt.
        /// </summary>
        /// <param name="serializer">The _serializer.</param>
        /// <param name="entityName">Name of the entity.</param>
        /// <param name="enabled">Enabled state.</param>
        /// <param name="visible">Visible state.</param>
        /// <param name="logicalName">Name of the logical.</param>
        /// <param name="operationFlags">The operation flags.</param>
        /// <param name="value">Value.</param>
        /// <param name="lastValue">The last value.</param>
        /// <param name="knxDptString">The knx dpt.</param>
        public KnxDataPointTemplate(IEntityParser serializer, string entityName, bool enabled, bool visible, string logicalName, IOperationFlags operationFlags, string value, string lastValue, string knxDptString)
            : base(serializer, entityName, enabled, visible, logicalName, operationFlags, value, lastValue)
        {
            // The DPT string is stored as given; no check or parsing happens here.
            DataTypeKnxString = knxDptString;
        }

        /// <summary>
        /// True, if the DataPoint should do a read operation after the end of programming.
        /// </summary>
        public bool PermitReadFromBus { get; set; }
    }
}
