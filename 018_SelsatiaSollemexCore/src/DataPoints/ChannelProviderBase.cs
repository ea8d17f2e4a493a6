/*
 * Resolves the channel that belongs to a device and loads its data points, leaving the
 * repository-specific lookups to subclasses. A request starts from a physical device, or the first
 * one the device provider lists when none is given. It steps to that device's first child over the
 * physical-device association and hands the child to the abstract GetChannel overload.
 * GetDataPointCollection then passes the resolved channel to GetSpecificDataPointCollection. Every
 * step opens and disposes its own repository from the shared factory, so a subclass gets a
 * repository that lives only for that one call.
 */
namespace Selsatia.Sollemex.Core.DataPoints
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Types;
    using System;
    using System.Globalization;
    using System.Collections.Generic;
    using System.Linq;

    public abstract class ChannelProviderBase
    {
        protected ChannelProviderBase(IAllDevicesCollectionProvider allDevicesCollectionProvider, IRepositoryFactory repositoryFactory)
        {
            RepositoryFactory = repositoryFactory;
            AllDevicesCollectionProvider = allDevicesCollectionProvider;
        }

        protected internal IAllDevicesCollectionProvider AllDevicesCollectionProvider
        {
            get;
            private set;
        }

        protected internal IRepositoryFactory RepositoryFactory
        {
            get;
            private set;
        }

        /// <summary>
        /// Gives the same result as GetDataPointCollection: the data points of the device's single
        /// channel.
        /// </summary>
        public IEnumerable<IDataPointModel> GetAggregatedDataPointCollectionForAllChannels(IDeviceModel physicalDevice)
        {
            return GetDataPointCollection(physicalDevice);
        }

        public IChannelModel GetChannel(IDeviceModel physicalDevice)
        {
            // Falls back to the first physical device; if the provider lists none, null is passed
            // on to the sub-device lookup.
            if (physicalDevice == null)
            {
                physicalDevice = GetDefaultPhysicalDevice();
            }

            IDeviceModel deviceModel = GetSubDevice(physicalDevice);
            return GetChannelFromSubDevice(deviceModel);
        }

        public IEnumerable<IChannelModel> GetChannelCollection(IDeviceModel deviceModel)
        {
            // Wraps the one channel in a single-element list; a null channel yields a list holding
            // one null entry.
            var channelModel = GetChannel(deviceModel);
            return new List<IChannelModel>() { channelModel };
        }

        public IEnumerable<IDataPointModel> GetDataPointCollection(IDeviceModel physicalDevice)
        {
            IChannelModel knxgaChannelModel = this.GetChannel(physicalDevice);
            // No channel means no data points, so an empty list is returned without calling the
            // subclass.
            if (knxgaChannelModel == null)
            {
                return new List<IDataPointModel>();
            }

            using (IRepository repository = this.RepositoryFactory.CreateRepository())
            {
                return this.GetSpecificDataPointCollection(repository, knxgaChannelModel);
            }
        }

        protected abstract IChannelModel GetChannel(IDeviceModel logicalDevice, IRepository repository);

        protected abstract ModelCollection<IDataPointModel> GetSpecificDataPointCollection(IRepository repository, IChannelModel knxGaChannelModel);

        private IChannelModel GetChannelFromSubDevice(IDeviceModel subDevice)
        {
            // Guards the abstract overload, which must receive the sub-device and not the physical
            // device itself.
            if (subDevice.IsPhysicalDevice)
            {
                throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "the given device is a physical device"), "subDevice");
            }

            using (IRepository repository = RepositoryFactory.CreateRepository())
            {
                return GetChannel(subDevice, repository);
            }
        }

        private IDeviceModel GetDefaultPhysicalDevice()
        {
            return AllDevicesCollectionProvider.GetAllPhysicalDevices().FirstOrDefault();
        }


        private IDeviceModel GetSubDevice(IDeviceModel physicalDevice)
        {
            using (IRepository repository = this.RepositoryFactory.CreateRepository())
            {
                ModelCollection<IDeviceModel> modelCollection = repository.GetChildCollection<IDeviceModel>(physicalDevice, QualifiedName.PhysicalDeviceAssociation);
                // Takes the first child; First throws InvalidOperationException when the device
                // has no associated sub-device.
                return modelCollection.First();
            }
        }
    }
}
