/*
 * Pairs a data point reference with the value string a timer uses for it; the reference starts
 * empty rather than null.
 */
namespace Sollemex.GdsChannels.Timer.Models
{
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Sollemex.GdsChannels.Common;

    public class DataPointValueModel
    {
        public DataPointValueModel()
        {
            this.DataPoint = new EntityReference<IDataPointModel>();
        }

        public EntityReference<IDataPointModel> DataPoint { get; set; }

        public string Value { get; set; }
    }
}
