/*
 * Finds the channels of a slot host that belong to a selected operation Id, with a rule that
 * depends on the host kind. For a component, the Id is compared with each channel's SlotId. For a
 * sub-device, the feature definitions of its parent physical device are searched for a provided
 * channel with that Id, and channels whose logical name equals that channel's name are returned.
 * Any other host kind, a null child collection or a failed lookup gives an empty sequence instead
 * of null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
    public class SyriTroSlotChannelProvider : ISyriTroSlotChannelProvider
    {
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IFeatureDefinitionsService featureDefinitionsService;

        public SyriTroSlotChannelProvider(IRepositoryFactory repositoryFactory, IFeatureDefinitionsService featureDefinitionsService)
        {
            this.repositoryFactory = repositoryFactory;
            this.featureDefinitionsService = featureDefinitionsService;
        }

        public IEnumerable<IChannelModel> GetChannelOfSelectedId<TSlotHost>(TSlotHost slotHostModel, string selectedOperationId, IRepository repository = default) where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            // Created from the optional caller repository and disposed when the method returns.
            using var scopedRepository = this.repositoryFactory.CreateRepository(repository);
            // ToArray loads the children before the repository is disposed, because the returned
            // Where queries only run when the caller enumerates them.
            var channels = scopedRepository.GetChildCollection<IChannelModel>(slotHostModel, QualifiedName.Channels)?.ToArray();
            if (channels != null)
            {
                // Channel on component instance is only defined via Slot-Id.
                if (slotHostModel is IComponentModelBase)
                {
                    // Channels with a null SlotId are skipped; comparing with true turns the
                    // nullable result into a plain match test.
                    return channels.Where(channel => channel.SlotId?.Equals(selectedOperationId) == true);
                }

                // Devices needs to find through the slot Id's of the package description.
                if (slotHostModel is ISubDeviceModel subDeviceModel)
                {
                    var physicalDevice = scopedRepository.GetParent<IPhysicalDeviceModel>(subDeviceModel);
                    // Both conditions must hold; a sub-device without a parent or without a
                    // matching feature channel falls through to the empty result.
                    if (physicalDevice != null && featureDefinitionsService.TryGetProvidedFeatureChannel(cm => cm.Id.Equals(selectedOperationId), physicalDevice, out var packageChannel))
                    {
                        // Every channel with that logical name is returned, so the result can hold
                        // more than one.
                        return channels.Where(channel => channel.LogicalName.Equals(packageChannel.Name));
                    }
                }
            }

            // Callers can enumerate the result without a null check.
            return Array.Empty<IChannelModel>();
        }
    }
}
