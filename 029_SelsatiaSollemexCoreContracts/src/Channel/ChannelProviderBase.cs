/*
 * Resolves a physical device's channel and data points, with the lookup details left to
 * subclasses. The path goes from the physical device to the first sub-device in its logical device
 * collection, and from there through the abstract GetChannel. Data points come from the abstract
 * GetSpecificDataPointCollection for that channel. Each public call opens its own repository from
 * RepositoryFactory and disposes it when the call ends.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.Channel
{
    public abstract class ChannelProviderBase
    {
        public abstract QualifiedName DataPointCollectionName { get; }

        protected internal IDevicesCollectionProvider AllDevicesCollectionProvider { get; }

        protected internal IRepositoryFactory RepositoryFactory { get; }

        protected ChannelProviderBase(IDevicesCollectionProvider allDevicesCollectionProvider, IRepositoryFactory repositoryFactory)
        {
            RepositoryFactory = repositoryFactory;
            AllDevicesCollectionProvider = allDevicesCollectionProvider;
        }

        /// <summary>
        /// The optional null default is passed through unchanged to GetDataPointCollection.
        /// </summary>
        public IEnumerable<IDataPointModel> GetAggregatedDataPointCollectionForAllChannels(IPhysicalDeviceModel physicalDevice = null)
        {
            return GetDataPointCollection<IDataPointModel>(physicalDevice);
        }

        /// <summary>
        /// The local repository is disposed once the lookup returns, so the channel comes back
        /// after its repository has been closed.
        /// </summary>
        public IChannelModel GetChannel(IPhysicalDeviceModel physicalDevice)
        {
            using (var repositoryLocal = RepositoryFactory.CreateRepository())
            {
                return GetChannel(physicalDevice, repositoryLocal);
            }
        }

        /// <summary>
        /// Works on a repository created from the given one. First() throws
        /// InvalidOperationException when the device has no logical sub-device.
        /// </summary>
        public IChannelModel GetChannel(IPhysicalDeviceModel physicalDevice, IRepository givenRepository)
        {
            using (var copiedRepository = RepositoryFactory.CreateRepository(givenRepository))
            {
                var logicalDevice = copiedRepository.GetChildCollection<ISubDeviceModel>(physicalDevice, DeviceConstants.LogicalDeviceCollectionName).First();
                return GetChannel(logicalDevice, copiedRepository);
            }
        }

        /// <summary>
        /// Always returns a list with exactly one entry, the single channel, even when that channel
        /// is null.
        /// </summary>
        public IEnumerable<IChannelModel> GetChannelCollection(IPhysicalDeviceModel deviceModel, IRepository givenRepository = null)
        {
            var result = new List<IChannelModel>
                {
                    GetChannel(deviceModel,givenRepository)
                };
            return result;
        }

        protected abstract IChannelModel GetChannel(ISubDeviceModel logicalDevice, IRepository repository);

        public IEnumerable<TDataPoint> GetDataPointCollection<TDataPoint>(IPhysicalDeviceModel physicalDevice) where TDataPoint : class
        {
            // The channel is looked up through one repository, and the data points are read
            // through a second, new one.
            var knxGaChannelModel = GetChannel(physicalDevice);
            if (knxGaChannelModel == null)
            {
                // With no channel, the result is an empty list rather than null.
                return new List<TDataPoint>();
            }
            using (var repositoryLocal = RepositoryFactory.CreateRepository())
            {
                return GetSpecificDataPointCollection<TDataPoint>(repositoryLocal, knxGaChannelModel);
            }
        }

        protected abstract IObservableCollection<TDataPoint> GetSpecificDataPointCollection<TDataPoint>(IRepository repository, IChannelModel knxGaChannelModel) where TDataPoint : class;

    }
}
