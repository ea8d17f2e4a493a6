/*
 * Resolves data point and channel definitions from the available device package collection, either
 * directly by package id or by finding the physical device that owns, is, or is associated with a
 * given service object and using its PackageId. Lookups that start from a service object open a
 * repository from the factory and dispose it when the call ends. Async methods first await
 * InitializeAsync on the package collection and then delegate to the synchronous lookups, which do
 * not initialize the collection themselves.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Factories
{
    public class PackageDefinitionProvider : IPackageDefinitionProvider
    {
        private readonly IAvailableDevicePackageCollection availableDevicePackageCollection;
        private readonly IRepositoryFactory repositoryFactory;

        public PackageDefinitionProvider(IAvailableDevicePackageCollection availableDevicePackageCollection, IRepositoryFactory repositoryFactory)
        {
            this.repositoryFactory = repositoryFactory;
            this.availableDevicePackageCollection = availableDevicePackageCollection;
        }

        public IEnumerable<IDataPointDefinition> GetDataPointCollection(string packageId)
        {
            // An unknown package id, where the indexer returns null, yields an empty list rather
            // than null.
            return this.availableDevicePackageCollection[packageId]?.DataPointDefinitionCollection ?? new List<IDataPointDefinition>();
        }

        public IEnumerable<IDataPointDefinition> GetDataPointCollection(IServiceObject childOfPhysicalDevice)
        {
            using (IRepository localRepository = this.repositoryFactory.CreateRepository())
            {
                // Requires the service object to have an IPhysicalDeviceModel parent in the
                // repository, because PackageId is read from the result without a null check.
                var physicalDeviceModel = localRepository.GetParent<IPhysicalDeviceModel>(childOfPhysicalDevice);

                return GetDataPointCollection(physicalDeviceModel.PackageId);
            }
        }

        public async Task<IEnumerable<IDataPointDefinition>> GetDataPointCollectionAsync(IServiceObject childOfPhysicalDevice)
        {
            // Initialization has to finish before the synchronous overload reads the collection
            // through its indexer.
            await this.availableDevicePackageCollection.InitializeAsync();

            return GetDataPointCollection(childOfPhysicalDevice);
        }

        public IDataPointDefinition GetDataPoint(string dataPointUrn, string packageId)
        {
            // Returns null when the package is unknown or has no definition for the given URN.
            return this.availableDevicePackageCollection[packageId]?.GetDataPointDefinition(dataPointUrn) ?? null;
        }

        public IDataPointDefinition GetDataPoint(string dataPointUrn, IServiceObject childOfPhysicalDevice, IRepository givenRepository)
        {
            // The given repository is handed to the factory, and the repository it returns is
            // disposed when this call ends.
            using (IRepository localRepository = this.repositoryFactory.CreateRepository(givenRepository))
            {
                // When the object is itself a physical device, its own PackageId is used and no
                // parent lookup happens.
                IPhysicalDeviceModel physicalDeviceModel = childOfPhysicalDevice as IPhysicalDeviceModel
                    ?? localRepository.GetParent<IPhysicalDeviceModel>(childOfPhysicalDevice);

                return GetDataPoint(dataPointUrn, physicalDeviceModel.PackageId);
            }
        }

        public async Task<IChannelDefinition> GetChannelAsync(IServiceObject childOfPhysicalDevice, string channelTypeUrn, bool isAssociated = false)
        {
            await availableDevicePackageCollection.InitializeAsync();
            return GetChannel(childOfPhysicalDevice, channelTypeUrn, isAssociated);
        }

        public async Task<IChannelDefinition> GetChannelAsync(string packageId, string channelTypeUrn)
        {
            await availableDevicePackageCollection.InitializeAsync();
            return GetChannel(packageId, channelTypeUrn);
        }

        public async Task<IChannelDataPointDefinition> GetChannelDataPointAsync(IServiceObject childOfPhysicalDevice, string channelTypeUrn, int index, bool isAssociated = false)
        {
            var channelDefinition = await GetChannelAsync(childOfPhysicalDevice, channelTypeUrn, isAssociated);

            // Null when no channel is found or no data point has the index; SingleOrDefault throws
            // if two data points share the same index.
            return channelDefinition?.DataPoints
                .SingleOrDefault(dp => dp.Index == index);
        }

        /// <summary>
        /// Callers reach this through the async methods, which initialize the collection first.
        /// </summary>
        protected IChannelDefinition GetChannel(string packageId, string channelTypeUrn)
        {
            return this.availableDevicePackageCollection[packageId]?.GetChannelDefinition(channelTypeUrn) ?? null;
        }

        protected IChannelDefinition GetChannel(IServiceObject childOfPhysicalDevice, string channelTypeUrn, bool isAssociated = false)
        {
            using (var localRepository = this.repositoryFactory.CreateRepository())
            {
                IPhysicalDeviceModel physicalDeviceModel;
                // With isAssociated set, the device is found through the logic gate association,
                // and only the first associated physical device is used.
                if (isAssociated)
                {
                    // Used for logic gates that are associated with a physical device instead of being its children.
                    physicalDeviceModel = localRepository.GetAssociatedEntities<IPhysicalDeviceModel>(childOfPhysicalDevice, Universal.Types.QualifiedName.ASSOCIATION_TYPE_LOGIC_GATE).FirstOrDefault();
                }
                else
                {
                    physicalDeviceModel = localRepository.GetParent<IPhysicalDeviceModel>(childOfPhysicalDevice);
                }

                // Returns null when no physical device was found, for example an unassociated
                // logic gate.
                return physicalDeviceModel != null ? GetChannel(physicalDeviceModel.PackageId, channelTypeUrn) : null;
            }
        }
    }
}
