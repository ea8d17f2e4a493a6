/*
 * Gathers, for one channel key, the channel model and the functions linked to it on the device and
 * in the configuration service. Both sides are searched through the same two association names.
 * The result is a private metadata object that the referee reads to compare the two sides and to
 * check the channel's type.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

#pragma warning disable 1591

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.MergeActionReferee
{
    internal class ChannelMetaDataService : IChannelMetadataService
    {
        private readonly IDeviceRepository          deviceRepository;
        private readonly IRepository                repository;
        /// <summary>
        /// The two associations searched on both sides; matches from both are merged into one
        /// sequence per side.
        /// </summary>
        private readonly QualifiedName[] channelAssociationNames = {QualifiedName.UsesReceivingFunction,
                                                                          QualifiedName.HasTransmittingFunction};

        public ChannelMetaDataService(IRuntimeScope mergeScope)
        {
            this.deviceRepository = mergeScope.Resolve<IDeviceRepository>();
            this.repository       = mergeScope.Resolve<IRepository>();
        }

        public IChannelMetaData GetChannelWhichBelongsToFunctions(IKey channelKey)
        {
            // The channel model comes from the device repository. The configuration-service lookup
            // uses that model, while the device lookup uses the key.
            var channelMetaData = new MetaData(channelKey,this.deviceRepository.GetEntity<IChannelModel>(channelKey));
            this.CollectionFunctionsFromConfigurationService(channelMetaData);
            this.CollectionFunctionsFromDevice(channelMetaData);
            return channelMetaData;
        }

        private void CollectionFunctionsFromDevice(MetaData channelMetaData)
        {
            // Associations that return null are skipped and the rest are flattened. The LINQ query
            // is deferred, so the repository is queried each time the metadata's function
            // properties are read, including in ToString.
            var functionsFormDevice = channelAssociationNames.Select(associationName => this.deviceRepository.GetAssociatedEntities<IFunctionModel>(channelMetaData.ChannelKey, associationName))
                                                            .Where(result => result != null)
                                                            .SelectMany(notNullEnumeration => notNullEnumeration);

            channelMetaData.AddFunctionsFromDevice(functionsFormDevice);
        }

        private void CollectionFunctionsFromConfigurationService(MetaData channelMetaData)
        {
            var functionsFormConfigService = channelAssociationNames.Select(associationName => this.repository.GetAssociatedEntities<IFunctionModel>(channelMetaData.Channel, associationName))
                                                      .Where(result => result != null)
                                                      .SelectMany(notNullEnumeration => notNullEnumeration);

            channelMetaData.AddFunctionsFromConfigurationService(functionsFormConfigService);
        }

        /// <summary>
        /// Holds one channel's key and model plus the two function sequences; both Add methods must
        /// run before the Associated properties are read.
        /// </summary>
        private class MetaData : IChannelMetaData
        {
            private readonly KeyValuePair<IKey, IChannelModel>         channels;
            private          IEnumerable<IFunctionModel> associatedFunctionsFromService;
            private          IEnumerable<IFunctionModel> associatedFunctionsFromDevice;

            public MetaData(IKey channelKey, IChannelModel channelModel)
            {
                this.channels = new KeyValuePair<IKey, IChannelModel>(channelKey, channelModel);
            }

            public IChannelModel Channel => this.channels.Value;

            public IKey ChannelKey => this.channels.Key;

            /// <summary>
            /// SingleOrDefault returns null when no function is linked. It throws when more than
            /// one is found: one function under each of the two associations already makes two.
            /// </summary>
            public IChannelviewModel AssociatedFunctionFromDevice => this.associatedFunctionsFromDevice.SingleOrDefault();

            public IChannelviewModel AssociatedFunctionFromService => this.associatedFunctionsFromService.SingleOrDefault();

            public bool ChannelWithChannelBasedFunction
            {
                // Reading this with a null Channel throws a NullReferenceException.
                get { return ChannelBasedFunctions.GetChannelUrns.Contains(Channel.TypeUrn); }
            }

            public void AddFunctionsFromConfigurationService(IEnumerable<IFunctionModel> functionModels)
            {
                this.associatedFunctionsFromService = functionModels;
            }

            public void AddFunctionsFromDevice(IEnumerable<IFunctionModel> functionModels)
            {
                this.associatedFunctionsFromDevice = functionModels;
            }

            public override string ToString()
            {
                return string.Format("KEY: {0} DeviceFunction: {1} ServiceFunction: {2}", ChannelKey, this.AssociatedFunctionFromDevice, this.AssociatedFunctionFromService);
            }
        }
    }
}
