/*
 * Wraps a KNX data point info as display strings: names and types are copied, read and write group
 * addresses are converted to their styled form once at construction, and these values never change
 * afterwards. The localized data type is the only settable value; it is delivered through a
 * callback given to the localizer factory.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces.Reports;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Reports
{
    public class ReportedUsedKnxGaDataPoint : NotifyBindableBase, IReportedUsedKnxGaDataPoint
    {
        public ReportedUsedKnxGaDataPoint(
            IKnxDataPointInfo model,
            IGroupAddressStyleService styleConverter,
            IEntityLocalizerFactory entityLocalizerFactory)
        {
            this.EntityName = model.EntityName;

            this.ReadGroupAddress = styleConverter.GetStyledGroupAddress(model.ReadGroupAddress);
            this.WriteGroupAddress = styleConverter.GetStyledGroupAddress(model.WriteGroupAddress);
            this.DataTypeKnx = model.DataTypeKnx;
            this.DataTypeKnxString = model.DataTypeKnxString;
            // The callback assigns DataType through its private setter; DataType holds no value
            // until the factory invokes it.
            entityLocalizerFactory.CreateKnxDataPointInfo(model, value => this.DataType = value, this);
        }

        public string EntityName { get; }

        public string ReadGroupAddress { get; }

        public string WriteGroupAddress { get; }

        public string DataTypeKnx { get; }

        public string DataTypeKnxString { get; }

        /// <summary>
        /// Stored through the base class's Get/Set instead of a plain auto-property, so it can be
        /// filled in after construction.
        /// </summary>
        public string DataType
        {
            get => this.Get<string>();
            private set => this.Set(value);
        }
    }
}
