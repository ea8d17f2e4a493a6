/*
 * Data point model that adds a KnxIntegration flag, kept in the base class's Get/Set property
 * storage and read and written by InternalDataPointModelParser.
 */
namespace Selsatia.Sollemex.Modules.KNXDataPoint.Model
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;

    public class InternalDataPointModel : DataPointModelBase, IInternalDataPointModel
    {
        public InternalDataPointModel(IIdObject idObject)
              : base(idObject)
        {
        }

        public bool KnxIntegration
        {
            get { return this.Get<bool>(); }
            set { this.Set(value); }
        }
    }
}
