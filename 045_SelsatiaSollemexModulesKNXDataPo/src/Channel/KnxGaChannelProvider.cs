/*
 * Finds a physical device's enabled KNX group address channel and its data points in a repository.
 * It overrides two ChannelProviderBase members: GetChannel picks the channel from a logical
 * device's Channels collection, and GetSpecificDataPointCollection reads that channel's data point
 * collection. The explicit IChannelProvider members pass straight through to the base class.
 */
namespace Selsatia.Sollemex.Modules.KNXDataPoint.Channel
{
    using System.Collections.Generic;
    using System.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Channel;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Types;

    public class KnxGaChannelProvider : ChannelProviderBase, IKnxGaChannelProvider
    {
        public KnxGaChannelProvider(
            IDevicesCollectionProvider allDevicesCollectionProvider, IRepositoryFactory repositoryFactory)
            : base(allDevicesCollectionProvider, repositoryFactory)
        {
        }

        public const string DeviceType = "KnxGADevice";

        /// <summary>
        /// GetChannel compares each channel's TypeUrn against this exact string, so channels of any
        /// other type are ignored.
        /// </summary>
        public const string ChannelTypeUrn = "de.selsatia.schema.channels.KnxGaChannel";

        #region Public Properties (1)

        public override QualifiedName DataPointCollectionName
        {
            // Data points of this channel live in the channel's KNX data point collection, where
            // DataPointProducer creates them.
            get { return QualifiedName.KnxDataPoints; }
        }

        #endregion Public Properties

        #region Protected Methods (2)

        protected override IChannelModel GetChannel(
            ISubDeviceModel logicalDevice, IRepository repository)
        {
            // Returns null when no channel has this URN or every matching one is disabled. If
            // several enabled channels match, the first in collection order wins.
            return repository.GetChildCollection<IChannelModel>(logicalDevice, QualifiedName.Channels)
                .FirstOrDefault(cm => cm.TypeUrn == ChannelTypeUrn && cm.Enabled);
        }

        protected override IObservableCollection<TDataPoint> GetSpecificDataPointCollection<TDataPoint>(
            IRepository repository, IChannelModel knxGaChannelModel)
        {
            // The collection name does not depend on TDataPoint, so the type argument only sets
            // the element type requested from the repository.
            return repository.GetChildCollection<TDataPoint>(knxGaChannelModel, this.DataPointCollectionName);
        }

        /// <summary>
        /// Explicit interface implementation; a caller holding an IChannelProvider reaches the base
        /// class version through this forwarder.
        /// </summary>
        IChannelModel IChannelProvider.GetChannel(IPhysicalDeviceModel deviceModel)
        {
            return base.GetChannel(deviceModel);
        }

        IChannelModel IChannelProvider.GetChannel(
            IPhysicalDeviceModel physicalDevice, IRepository repository)
        {
            return base.GetChannel(physicalDevice, repository);
        }

        IEnumerable<IChannelModel> IChannelProvider.GetChannelCollection(
            IPhysicalDeviceModel deviceModel, IRepository givenRepository)
        {
            return base.GetChannelCollection(deviceModel, givenRepository);
        }

        IEnumerable<IDataPointModel> IChannelProvider.GetAggregatedDataPointCollectionForAllChannels(
            IPhysicalDeviceModel physicalDevice)
        {
            return base.GetAggregatedDataPointCollectionForAllChannels(physicalDevice);
        }

        IEnumerable<TDataPoint> IChannelProvider.GetDataPointCollection<TDataPoint>(
            IPhysicalDeviceModel physicalDevice)
        {
            return base.GetDataPointCollection<TDataPoint>(physicalDevice);
        }

        #endregion
    }
}
