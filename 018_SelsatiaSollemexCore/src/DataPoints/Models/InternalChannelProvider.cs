/*
 * Provides the channel named "VAR-Channel" from a device's Channels collection and reads its data
 * points from the InternalDataPoints collection. The two protected overrides supply the channel
 * lookup and the data point collection to the base class. The explicit IChannelProvider members
 * forward to the inherited members of the same names.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Types;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Channel;

namespace Selsatia.Sollemex.Core.DataPoints.Models
{
    /// <summary>
    /// Provides channel for Internal devices (forms element VAR-Channel) with corresponding operations
    /// </summary>
    public class InternalChannelProvider : ChannelProviderBase, IInternalChannelProvider
    {
        public InternalChannelProvider(IDevicesCollectionProvider allDevicesProvider, IRepositoryFactory repositoryFactory) : base(allDevicesProvider, repositoryFactory)
        {

        }

        public override QualifiedName DataPointCollectionName => QualifiedName.InternalDataPoints;

        protected override IChannelModel GetChannel( ISubDeviceModel logicalDevice, IRepository repository )
        {
            // A null repository gives null, and so does a device that has no channel with that
            // logical name.
            return repository?.GetChildCollection<IChannelModel>( logicalDevice, QualifiedName.Channels )
                              .FirstOrDefault( cm => cm.LogicalName == "VAR-Channel" );
        }
        /// <summary>
        /// Despite the parameter name, this receives whatever channel GetChannel returned, and it
        /// reads the collection named by DataPointCollectionName from it.
        /// </summary>
        protected override IObservableCollection<TDataPoint> GetSpecificDataPointCollection<TDataPoint>( IRepository repository, IChannelModel knxGaChannelModel )
        {
            return repository.GetChildCollection<TDataPoint>( knxGaChannelModel, this.DataPointCollectionName );
        }

        /// <summary>
        /// The explicit interface members below forward each call unchanged to the inherited
        /// overload with the same signature.
        /// </summary>
        IChannelModel IChannelProvider.GetChannel(IPhysicalDeviceModel deviceModel)
        {
            return GetChannel(deviceModel);
        }

        IChannelModel IChannelProvider.GetChannel(IPhysicalDeviceModel physicalDevice, IRepository repository)
        {
            return GetChannel(physicalDevice, repository);
        }

        IEnumerable<IChannelModel> IChannelProvider.GetChannelCollection(IPhysicalDeviceModel deviceModel, IRepository givenRepository)
        {
            return GetChannelCollection(deviceModel, givenRepository);
        }

        IEnumerable<IDataPointModel> IChannelProvider.GetAggregatedDataPointCollectionForAllChannels(IPhysicalDeviceModel physicalDevice)
        {
            return GetAggregatedDataPointCollectionForAllChannels(physicalDevice);
        }

        IEnumerable<TDataPoint> IChannelProvider.GetDataPointCollection<TDataPoint>(IPhysicalDeviceModel physicalDevice)
        {
            return GetDataPointCollection<TDataPoint>(physicalDevice);
        }
    }
}
