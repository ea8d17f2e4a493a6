/*
 * Per-kind data point producer: CanCreateFrom and CanCreate<T> let a caller pick the producer that
 * matches an address information or model type before calling its create or update methods. Unlike
 * the factory contract, UpdateDataPointByAddressInformation returns a bool and Create constrains T
 * to a service object type, not a data point model. Through IPasteable a producer also copies
 * objects by id.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using static Selsatia.Sollemex.Core.DataPoints.Definitions;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Interfaces.DataPoints
{
    public interface IDataPointProducer : IPasteable
    {
        bool CanCreateFrom(IAddressInformation type);

        bool CanCreate<T>()
            where T : IDataPointModel;

        IDataPointModel CreateTemplate(IDeviceModel physicalDevice);
        
        IEnumerable<T> Create<T>(IEnumerable<IAddressInformation> addressInformationCollection, IDeviceModel physicalDevice)
            where T : class, IServiceObject;

        bool UpdateDataPointByAddressInformation(IDataPointModel dataPointModel, IAddressInformationModel addressInformation);

        string UpdateDataPointEntityName(IDataPointModel dataPointModel, IAddressInformationModel addressInformation, IDeviceModel physicalDevice);

        void UpdateByDefiniton<T>(T model, DataPoint definition)
            where T : IDataPointModel;
    }
}
