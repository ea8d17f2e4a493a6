/*
 * Describes a named, observable group address record with a data point type id, object size, a
 * 16-bit value, a description and a removed-from-source flag.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Contracts
{
    public interface IGroupAddressInformationModel : IAddressInformationModel, INamedEntity, IObservableServiceObject
    {
        string DataPointTypeId { get; set; }

        string ObjectSize { get; set; }

        bool IsRemovedFromOriginalSource { get; set; }

        ushort Value { get; set; }

        string Description { get; set; }
    }
}
