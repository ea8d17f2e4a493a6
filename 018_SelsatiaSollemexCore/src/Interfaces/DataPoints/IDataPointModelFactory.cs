/*
 * Contract for building and updating data point models for a physical device. Create works from
 * serialized service objects and CreateDpList from address information, both yielding sequences of
 * the requested model type, while CreateTemplate yields a single model. The update methods rewrite
 * an existing model from address information or from a DataPoint definition.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using static Selsatia.Sollemex.Core.DataPoints.Definitions;
using Selsatia.Sollemex.Universal.Interfaces.DragDropTransferMechanism;

namespace Selsatia.Sollemex.Core.Interfaces.DataPoints
{
    public interface IDataPointModelFactory
    {
        IEnumerable<T> Create<T>(IEnumerable<ISerializedServiceObject> addressInformationCollection, IDeviceModel physicalDevice)
        where T : class, IDataPointModel;

        /// <summary>
        /// Unlike Create and CreateDpList, T is not restricted to reference types here.
        /// </summary>
        T CreateTemplate<T>(IDeviceModel physicalDevice)
        where T : IDataPointModel;

        string UpdatedDataPointEntityName(IDataPointModel dataPointModel, IAddressInformationModel addressInformationModel, IDeviceModel physicalDevice);

        void UpdateDataPointByAddressInformation(IDataPointModel dataPointModel, IAddressInformationModel addressInformationModel);

        IEnumerable<T> CreateDpList<T>(IEnumerable<IAddressInformation> addressInformations, IDeviceModel physicalDevice)
            where T : class, IDataPointModel;

        /// <summary>
        /// DataPoint is the nested type brought in by the static using of Definitions.
        /// </summary>
        void UpdateByDefinition<T>(T model, DataPoint definition)
            where T : IDataPointModel;
    }
}
