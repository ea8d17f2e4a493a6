/*
 * Finds, for a channel, the channel mapping that belongs to it by matching the channel's logical
 * name against the features its device package provides. GetRelatedChannelMapping walks from the
 * channel to its associated mappings, then to its parent physical device's package id, then into
 * that package's cross-device features held by the injected collection. The first provided feature
 * that names the channel gives a feature type URN, and the first mapping carrying that URN is the
 * result. When an operation id is given, a feature only counts if the featured channel's id also
 * matches a slot channel with that id. GetUnconnectableChannelConnectors runs this lookup for
 * every channel associated with a set of mappings and lazily yields each mapping it finds.
 */
using Autofac;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
    public class ChannelConnectorConnectableProvider : IChannelConnectorConnectableProvider
    {
        /// <summary>
        /// Package lookup keyed by package id; its indexer result is null-checked, so an unknown id
        /// ends the lookup with null.
        /// </summary>
        private readonly IAvailableDevicePackageCollection availableDevicePackageCollection;

        public ChannelConnectorConnectableProvider(IAvailableDevicePackageCollection availableDevicePackageCollection)
        {
            this.availableDevicePackageCollection = availableDevicePackageCollection;
        }

        /// <summary>
        /// Returns null when the connectable is not an IChannelModel or when any step of the chain
        /// (mappings, package id, package features, matching feature, matching mapping) yields
        /// nothing.
        /// </summary>
        public IChannelMappingModel GetRelatedChannelMapping(IChannelConnectorConnectable connectable, IRepository repository,
            string selectedOperationId = null)
        {
            if (connectable is IChannelModel channelModel)
            {
                // Materialized once so the later FirstOrDefault searches do not enumerate the
                // repository query again.
                var channelMappings = repository.GetAssociatedEntities<IChannelMappingModel>(channelModel, QualifiedName.ChannelMappings)
                    ?.ToArray();

                if (channelMappings != null)
                {
                    // The package id comes from the channel's parent physical device, read through
                    // IPackageData; with no parent the id is null and the method returns null.
                    var packageId = ((IPackageData)repository.GetParent<IPhysicalDeviceModel>(channelModel))?.PackageId;

                    if (packageId != null)
                    {
                        var packageDeviceFeatures = availableDevicePackageCollection[packageId]?.CrossDeviceFeatures?.DeviceFeatures;

                        if (packageDeviceFeatures != null)
                        {
                            IPackageSlotChannelModel[] selectedSlotChannels;

                            // A null, empty or whitespace-only operation id takes the non-slot
                            // branch below.
                            if (!String.IsNullOrWhiteSpace(selectedOperationId))  // filtering slotchannle
                            {
                                // Flattens the channels of every slot into one array; a slot with
                                // null SlotChannels adds nothing, and Distinct drops slot channels
                                // that appear in more than one slot.
                                var slotChannels = packageDeviceFeatures.SlotDefinitions?.FindSlots()?.ToArray()?
                                    .SelectMany(slot => slot.SlotChannels ?? Enumerable.Empty<IPackageSlotChannelModel>())?.Distinct()?.ToArray();


                                if (slotChannels != null)
                                {
                                    selectedSlotChannels = slotChannels.Where(slotChannel => slotChannel.Id.Equals(selectedOperationId))?.ToArray();

                                    // If no slot channel has the requested id, the method returns
                                    // null and does not fall back to name-only matching.
                                    if (selectedSlotChannels != null && selectedSlotChannels.Any())
                                    {
                                        var providedFeatures = packageDeviceFeatures.ProvidedFeatures?.ToArray();

                                        if (providedFeatures != null)
                                        {
                                            // Name and id must match on the same featured channel:
                                            // with logical name "A", a feature listing channel
                                            // {Name "A", Id "s1"} matches only if "s1" is a
                                            // selected slot channel id.
                                            var slotRelatedFeatureTypeUrn = providedFeatures.FirstOrDefault(feature =>
                                                feature.FeaturedChannels.Any(ch => ch.Name.Equals(channelModel.LogicalName) &&
                                                selectedSlotChannels.Any(ssc => ssc.Id.Equals(ch.Id))))?.TypeUrn;

                                            if (slotRelatedFeatureTypeUrn != null)
                                            {
                                                // Null when no mapping's FeatureTypeUrn equals the
                                                // URN; the URN is the receiver, so a mapping with a
                                                // null URN does not throw.
                                                return channelMappings.FirstOrDefault(cm => slotRelatedFeatureTypeUrn.Equals(cm.FeatureTypeUrn));
                                            }
                                        }
                                    }
                                }
                            }

                            else  // non slotchannels
                            {
                                var providedFeatures = packageDeviceFeatures.ProvidedFeatures?.ToArray();

                                if (providedFeatures != null)
                                {
                                    // Matches by logical name only, so when several features list
                                    // the channel, the order of ProvidedFeatures decides which URN
                                    // wins.
                                    var featureTypeUrn = providedFeatures.FirstOrDefault(feature =>
                            feature.FeaturedChannels.Any(ch => ch.Name.Equals(channelModel.LogicalName)))?.TypeUrn;

                                    if (featureTypeUrn != null)
                                        return channelMappings.FirstOrDefault(cm => featureTypeUrn.Equals(cm.FeatureTypeUrn));
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// An iterator: nothing runs until the result is enumerated, and each enumeration repeats
        /// the repository lookups.
        /// </summary>
        public IEnumerable<IChannelMappingModel> GetUnconnectableChannelConnectors(IEnumerable<IChannelMappingModel> allChannelMappings, IRepository repository,
            string selectedOperationId = null)
        {
            var channelMappings = allChannelMappings.ToArray();

            if (channelMappings is not null)
            {
                // A channel associated with several mappings appears several times here, so the
                // same related mapping can be yielded more than once.
                var channelConnectables = channelMappings.SelectMany(cm => GetChannelMappingAssociatedChannels(repository, cm))?.ToArray();

                if (channelConnectables is not null)
                {
                    foreach (var connectable in channelConnectables)
                    {
                        // The yielded mapping is whatever the channel resolves to, which need not
                        // be the mapping the channel was reached through.
                        var relatedChannelMapping = GetRelatedChannelMapping(connectable, repository, selectedOperationId);

                        if (relatedChannelMapping is not null)
                            yield return relatedChannelMapping;
                    }
                }
            }
        }

        private IEnumerable<IChannelModel> GetChannelMappingAssociatedChannels(IRepository repository, IChannelMappingModel channelMapping)
        {
            var channels = repository.GetAssociatedEntities<IChannelModel>(channelMapping, QualifiedName.Channels);

            // A null repository result becomes an empty sequence so the SelectMany above never
            // receives null.
            return channels ?? Enumerable.Empty<IChannelModel>();
        }
    }
}
