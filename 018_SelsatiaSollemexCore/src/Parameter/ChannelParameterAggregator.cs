/*
 * Collects the channels a channel parameter may select, filtered by the parameter's list of type
 * URNs. With the All restriction every physical device is scanned through its sub-devices. With
 * ShowDerived, channels whose definitions inherit from a listed type are also added, using the
 * device package's definition tree. Any other restriction only checks channels stored directly
 * under the parameter host, and each call opens its own repository and materializes the result
 * before closing it.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Collections;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Parameter
{
    public class ChannelParameterAggregator : IChannelParameterAggregator
    {
        private readonly IRepositoryFactory factory;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IAvailableDevicePackageCollection availableDevicePackageCollection;

        public ChannelParameterAggregator(IRepositoryFactory factory,
            IDevicesCollectionProvider devicesCollectionProvider,
            IAvailableDevicePackageCollection availableDevicePackageCollection)
        {
            this.factory = factory;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.availableDevicePackageCollection = availableDevicePackageCollection;
        }

        public IEnumerable<IChannelModel> GetChannels(IParameterHostBaseModel parameterHostModel,
            IParameterChannelModel parameterChannelModel)
        {
            // The queries below are lazy and read from this repository, so ToList must run inside
            // the using block; returning the bare sequence would enumerate it only after the
            // repository is disposed.
            using (var repository = this.factory.CreateRepository())
            {
                // All searches every physical device; any other restriction only
                // looks at channels directly under the parameter host.
                if (parameterChannelModel.RestrictSelection.Equals(ParameterChannelSelectionType.All))
                {
                    return this.GetChannelsWithoutRestriction(parameterChannelModel, repository).ToList();
                }

                return this.GetChannelsFromParent(parameterHostModel, parameterChannelModel, repository).ToList();
            }
        }

        /// <summary>
        /// Only TypeUrn equality counts here; ShowDerived is not consulted on this path.
        /// </summary>
        private IEnumerable<IChannelModel> GetChannelsFromParent(
            IParameterHostBaseModel parameterHostModel,
            IParameterChannelModel parameterChannelModel,
            IRepository repository) =>
            repository.GetChildCollection<IChannelModel>(parameterHostModel, QualifiedName.Channels)
                .Where(channel => parameterChannelModel.Values.Contains(channel.TypeUrn));

        private IEnumerable<IChannelModel> GetChannelsWithoutRestriction(IParameterChannelModel parameterChannelModel,
                    IRepository repository)
        {
            // Nothing is read yet: each device's sub-devices and channels are fetched from the
            // repository only when enumerated, and Channels is enumerated again by the derived
            // pass below.
            var physicalDeviceChannels = this.devicesCollectionProvider.GetAllPhysicalDevices()
               .Select(pdm => new PhysicalSubDevices { PhysicalDevice = pdm, SubDevices = repository.GetChildCollection<ISubDeviceModel>(pdm, QualifiedName.SubDevices) })
               .Select(psdm => new PhysicalDeviceChannels
               {
                   PhysicalDevice = psdm.PhysicalDevice,
                   Channels = psdm.SubDevices.Select(subDeviceModel => repository.GetChildCollection<IChannelModel>(subDeviceModel, QualifiedName.Channels))
                                             .SelectMany(chm => chm),
               });

            foreach (var physicalChannel in physicalDeviceChannels)
            {
                foreach (var channelModel in physicalChannel.Channels)
                {
                    if (parameterChannelModel.Values.Contains(channelModel.TypeUrn))
                    {
                        yield return channelModel;
                    }
                }

                // This pass is independent of the direct one above, so a channel whose type is
                // listed and also derives from a listed type is returned twice.
                if (parameterChannelModel.ShowDerived)
                {
                    // Definitions come from the package the device was created from; a device
                    // whose package lookup yields null contributes no derived channels.
                    var packageDeviceModel = this.availableDevicePackageCollection[physicalChannel.PhysicalDevice.PackageId];
                    if (packageDeviceModel != null)
                    {
                        var definitionHelpers = this.CreateChannelDefinitionHelpers(packageDeviceModel.ChannelDefinitionCollection);
                        // Pairs each channel with every definition whose Urn equals its TypeUrn. A
                        // helper is shared by all channels of that type, and SetModel overwrites
                        // its ChannelModel, which the loop body reads before the next channel is
                        // paired.
                        foreach (var channelHelper in physicalChannel.Channels
                            .GroupJoin(definitionHelpers, channelModel => channelModel.TypeUrn, definitionHelper => definitionHelper.ChannelDefinition.Urn, (channel, helper) => helper.Select(definitionHelper => definitionHelper.SetModel(channel)))
                            .SelectMany(definitionHelpers => definitionHelpers))
                        {
                            // Example: definitions A, B with base A, and C with base B; for a
                            // channel of type C and Values {A}, C's base is B, not A, so its
                            // Parent B is checked, whose base is A, and the channel is returned.
                            if (parameterChannelModel.Values.Any(currentUrn => channelHelper.IsDerivedFrom(currentUrn)))
                            {
                                yield return channelHelper.ChannelModel;
                            }
                        }
                    }
                }
            }
        }

        private IEnumerable<ChannelDefinitionHelper> CreateChannelDefinitionHelpers(IEnumerable<IChannelDefinition> channelDefinitions)
        {
            var channelDefList = channelDefinitions.Select(channelDefinition => new ChannelDefinitionHelper() { ChannelDefinition = channelDefinition })
                .ToList();

            channelDefList.ForEach(channelDefinitionHelper =>
            {
                // Parent is the first definition whose Urn equals this one's BaseTypeUrn, or null
                // when the base type is not in the package, which ends the chain walk.
                channelDefinitionHelper.Parent = channelDefList
                    .FirstOrDefault(definitionHelper => channelDefinitionHelper.ChannelDefinition.BaseTypeUrn == definitionHelper.ChannelDefinition.Urn);
            });

            return channelDefList;
        }

        #region helpers

        private class ChannelDefinitionHelper
        {
            public IChannelDefinition ChannelDefinition { get; set; }

            public ChannelDefinitionHelper Parent { private get; set; }

            public IChannelModel ChannelModel { get; private set; }

            public ChannelDefinitionHelper SetModel(IChannelModel model)
            {
                this.ChannelModel = model;
                return this;
            }

            /// <summary>
            /// Compares base types only, never this definition's own Urn, so a channel of a listed
            /// type is not matched here; that case is left to the direct pass.
            /// </summary>
            public bool IsDerivedFrom(string urn)
            {
                if (this.ChannelDefinition.BaseTypeUrn == urn)
                {
                    return true;
                }
                else if (this.Parent == null)
                {
                    return false;
                }
                else
                {
                    return this.Parent.IsDerivedFrom(urn);
                }
            }
        }

        /// <summary>
        /// Intermediate projection pairing a device with its lazily queried sub-devices.
        /// </summary>
        private class PhysicalSubDevices
        {
            public IPhysicalDeviceModel PhysicalDevice { get; set; }
            public IEnumerable<ISubDeviceModel> SubDevices { get; set; }
        }

        private class PhysicalDeviceChannels
        {
            public IPhysicalDeviceModel PhysicalDevice { get; set; }
            public IEnumerable<IChannelModel> Channels { get; set; }
        }
        #endregion
    }
}
