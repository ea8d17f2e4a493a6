/*
 * Declares how data point models are built and kept current: KNX data points come from a physical
 * device or a channel, internal data points from a device, and a batch of KNX data points from
 * address information. Existing models can be updated from address information, a definition or a
 * type, and data points can be copied by id onto a device.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Contracts
{
    public interface IDataPointProducer
    {
        /// <summary>
        /// The repository parameter is optional and defaults to null when omitted, here and in the
        /// channel overload.
        /// </summary>
        IKnxDataPointModel CreateKnxDatapoint(IPhysicalDeviceModel physicalDevice, IRepository givenRepository = null);
        IKnxDataPointModel CreateKnxDatapoint(IChannelModel channelModel, IRepository givenRepository = null);

        IInternalDataPointModel CreateVarDatapoint(IPhysicalDeviceModel physicalDevice);
        IEnumerable<IKnxDataPointModel> Create(IEnumerable<IAddressInformation> addressInformationCollection, IPhysicalDeviceModel physicalDevice);
        bool UpdateDataPointByAddressInformation(IDataPointModel dataPointModel, IAddressInformationModel addressInformation);
        void UpdateByDefinition(IDataPointModel model, IDataPointDefinition datapointDefinition);
        IList<IDataPointModel> CopyFrom(IEnumerable<IIdObject> ids, IPhysicalDeviceModel physicalDeviceModel);
        void UpdateDataPointByType(IDataPointModel dataPointModel, IKnxDataPointTypeInfo dataPointValueTypeInfo, IRepository repository = null);
    }
}
