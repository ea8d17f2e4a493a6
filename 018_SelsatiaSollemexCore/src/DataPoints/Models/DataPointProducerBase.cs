/*
 * Base for producers that each build one kind of data point model, T, for a physical device.
 * CreateTemplate asks the channel provider for the device's channel and passes it to the
 * subclass's CreateDatapoint. CanCreate lets a caller pick the producer whose T matches the
 * requested model type.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Interfaces.Validation;

namespace Selsatia.Sollemex.Core.DataPoints.Models
{
    public abstract class DataPointProducerBase<T> where T : class, IDataPointModel
    {
        private readonly IChannelProvider channelProvider;
        private readonly IAllDevicesCollectionProvider allDevicesCollectionProvider;
        private readonly IModelDuplicator modelDuplicator;
        private readonly ILogicalNameCreator logicalNameCreator;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IServiceConnector service;
        private readonly IEntityHandler entityHandler;

        protected DataPointProducerBase(
            IChannelProvider channelProvider,
            IAllDevicesCollectionProvider allDevicesCollectionProvider,
            IModelDuplicator modelDuplicator,
            ILogicalNameCreator logicalNameCreator,
            IRepositoryFactory repositoryFactory,
            IPropertyValidator entityNamePropertyValidator,
            IServiceConnector service,
            IEntityHandler entityHandler)
        {
            this.channelProvider = channelProvider;
            this.allDevicesCollectionProvider = allDevicesCollectionProvider;
            this.modelDuplicator = modelDuplicator;
            this.logicalNameCreator = logicalNameCreator;
            this.repositoryFactory = repositoryFactory;
            this.EntityNamePropertyValidator = entityNamePropertyValidator;
            this.service = service;
            this.entityHandler = entityHandler;
        }

        /// <summary>
        /// Set only by the constructor and exposed so that subclasses can validate entity names.
        /// </summary>
        protected IPropertyValidator EntityNamePropertyValidator { get; private set; }

        public bool CanCreate<TC>() where TC : IDataPointModel
        {
            // Only an exact type match counts, so a TC that derives from T, or is a base of T,
            // gives false.
            return typeof(TC) == typeof(T);
        }

        public IDataPointModel CreateTemplate(IDeviceModel physicalDevice)
        {
            // The channel is looked up again on every call, and whatever the provider returns,
            // null included, goes to CreateDatapoint unchecked.
            IChannelModel channelModel = this.channelProvider.GetChannel(physicalDevice);
            return this.CreateDatapoint(channelModel);
        }

        /// <summary>
        /// Implementations build the T model from the given channel, and CreateTemplate returns it
        /// typed as IDataPointModel.
        /// </summary>
        protected abstract T CreateDatapoint(IChannelModel channelModel);
    }
}
