/*
 * Collects channel models from all physical devices whose type URN is in a requested set, and
 * optionally also channels whose type derives from one of those URNs. GetChannels goes from
 * physical devices to sub-devices to channels through one repository and first yields the direct
 * matches. For derived matches it loads the device's package, builds a helper for each channel
 * definition linked to its base definition, pairs each channel with the helper for its type and
 * walks the base chain. The two small private classes only carry intermediate query results.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Parameter.ViewModels
{
    public class ChannelParameterAggregator : IChannelParameterAggregator
    {
        private readonly IRepositoryFactory factory;

        private readonly IDevicesCollectionProvider devicesCollectionProvider;

        private readonly ILocatableDevicePackageCollection locatableDevicePackageCollection;

        public ChannelParameterAggregator(IRepositoryFactory factory, IDevicesCollectionProvider devicesCollectionProvider, ILocatableDevicePackageCollection locatableDevicePackageCollection)
        {
            this.factory = factory;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.locatableDevicePackageCollection = locatableDevicePackageCollection;
        }

        /// <summary>
        /// Being an iterator, nothing runs, including repository creation, until the result is
        /// enumerated; the repository is disposed when enumeration ends or the enumerator is
        /// disposed. The urn array is searched by exact string equality in both passes.
        /// </summary>
        public IEnumerable<IChannelModel> GetChannels(string[] urn, bool showDerived)
        {
            // The sub-device and channel queries below are deferred and read from this repository,
            // so they must be enumerated inside this using block, as the loops here do.
            using (var repository = this.factory.CreateRepository())
            {
                var channelsCollection = this.devicesCollectionProvider.GetAllPhysicalDevices();

                // Channels is a deferred query: each enumeration calls GetChildCollection again
                // for every sub-device, which happens once for the direct matches and again in the
                // join below.
                var deviceChannelCollection = channelsCollection.Select(pdm => new PhysicalSubDevices
                {
                    PhysicalDevice = pdm,
                    SubDevices = repository.GetChildCollection<ISubDeviceModel>(pdm, QualifiedName.SubDeviceModel)
                }).Select(psdm => new PhysicalDeviceChannels
                {
                    PhysicalDevice = psdm.PhysicalDevice,
                    Channels = psdm.SubDevices.Select(subDeviceModel => repository.GetChildCollection<IChannelModel>(subDeviceModel, QualifiedName.ChannelModel)).SelectMany(chm => chm)
                });

                // ReSharper disable once LoopCanBePartlyConvertedToQuery
                foreach (var physicalChannel in deviceChannelCollection)
                {
                    foreach (var channel in physicalChannel.Channels)
                    {
                        if (urn.Contains(channel.TypeUrn))
                        {
                            yield return channel;
                        }
                    }

                    // Without showDerived only exact type matches are returned, and the package
                    // and definition work below is skipped for every device.
                    if (!showDerived)
                    {
                        continue;
                    }

                    // Derived types come from the channel definitions of the device's package,
                    // looked up by its PackageId; a device whose package is not found contributes
                    // only its direct matches.
                    var package = this.locatableDevicePackageCollection[physicalChannel.PhysicalDevice.PackageId];
                    if (package == null)
                    {
                        continue;
                    }

                    var definitionhelper = this.CreateChannelDefinitionHelpers(package.ChannelDefinitionCollection);
                    // GroupJoin pairs each channel with every helper whose definition URN equals
                    // the channel's TypeUrn, and a channel with no matching definition yields
                    // nothing. SetModel writes the channel onto a shared helper, so two channels
                    // of the same type reuse one instance; this works because each helper is
                    // checked and its ChannelModel yielded before SelectMany moves on.
                    var channelHelpers = physicalChannel.Channels.GroupJoin(definitionhelper, channelModel => channelModel.TypeUrn, definitionHelper => definitionHelper.ChannelDefinition.Urn, (channel, helper) => helper.Select(definitionHelper => definitionHelper.SetModel(channel))).SelectMany(definitionHelpers => definitionHelpers);

                    foreach (var channelHelper in channelHelpers)
                    {
                        // Example: definitions A, B with base A, and C with base B; with urn {A},
                        // a channel of type C passes through its parent B. A channel of type A
                        // fails here, since only base URNs are compared, but the direct loop
                        // already returned it. A channel matched by both loops is returned twice.
                        if (urn.Any(currentUrn => channelHelper.IsDerivedFrom(currentUrn)))
                        {
                            yield return channelHelper.ChannelModel;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one helper per definition, then sets each Parent to the first helper whose Urn
        /// equals its BaseTypeUrn, or null when the base is not among these definitions. ToList
        /// keeps the linked helpers and the returned ones the same instances; a deferred Select
        /// would create fresh, unlinked helpers on each enumeration.
        /// </summary>
        private IEnumerable<ChannelDefinitionHelper> CreateChannelDefinitionHelpers(IEnumerable<IChannelDefinition> channelDefinitions)
        {
            var channelDefList = channelDefinitions.Select(channelDefinition => new ChannelDefinitionHelper { ChannelDefinition = channelDefinition }).ToList();

            channelDefList.ForEach(channelDefinitionHelper =>
            {
                channelDefinitionHelper.Parent = channelDefList.FirstOrDefault(definitionHelper => channelDefinitionHelper.ChannelDefinition.BaseTypeUrn == definitionHelper.ChannelDefinition.Urn);
            });

            return channelDefList;
        }

        private class ChannelDefinitionHelper
        {
            [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP2104:StaticFieldDeclarationsMustNotBeUsedInNonSingletonClasses", Justification = @"We allow this as it's only private the outside doesn't care")]
            [SuppressMessage("Microsoft.StyleCop.CSharp.SpecificationRules", "SA1401:FieldsMustBePrivate", Justification = @"Relaxing it a bit.")]
            [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1214:ReadonlyFieldsMustAppearBeforeNonReadonlyFields", Justification = @"Maintained for convenience")]
            public IChannelDefinition ChannelDefinition { get; set; }

            [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP2104:StaticFieldDeclarationsMustNotBeUsedInNonSingletonClasses", Justification = @"We allow this as it's only private the outside doesn't care")]
            [SuppressMessage("Microsoft.StyleCop.CSharp.SpecificationRules", "SA1401:FieldsMustBePrivate", Justification = @"Relaxing it a bit.")]
            [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1214:ReadonlyFieldsMustAppearBeforeNonReadonlyFields", Justification = @"Maintained for convenience")]
            public ChannelDefinitionHelper Parent { private get; set; }

            [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP0101:AutoPropertyMustBeOnOneLine", Justification = @"Getter and Setter as concept.")]
            public IChannelModel ChannelModel { get; private set; }

            /// <summary>
            /// Returns this so it can be used inside a LINQ projection; it changes this helper
            /// rather than creating a new one.
            /// </summary>
            public ChannelDefinitionHelper SetModel(IChannelModel model)
            {
                this.ChannelModel = model;
                return this;
            }

            /// <summary>
            /// True when BaseTypeUrn equals urn or any ancestor reached through Parent has that
            /// base; the definition's own Urn is never compared, and the walk stops at the first
            /// helper without a parent.
            /// </summary>
            public bool IsDerivedFrom(string urn)
            {
                if (this.ChannelDefinition.BaseTypeUrn == urn)
                {
                    return true;
                }

                return this.Parent != null && this.Parent.IsDerivedFrom(urn);
            }
        }

        private class PhysicalSubDevices
        {
            [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP2104:StaticFieldDeclarationsMustNotBeUsedInNonSingletonClasses", Justification = @"We allow this as it's only private the outside doesn't care")]
            [SuppressMessage("Microsoft.StyleCop.CSharp.SpecificationRules", "SA1401:FieldsMustBePrivate", Justification = @"Relaxing it a bit.")]
            [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1214:ReadonlyFieldsMustAppearBeforeNonReadonlyFields", Justification = @"Maintained for convenience")]
            public IPhysicalDeviceModel PhysicalDevice { get; set; }

            [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP2104:StaticFieldDeclarationsMustNotBeUsedInNonSingletonClasses", Justification = @"We allow this as it's only private the outside doesn't care")]
            [SuppressMessage("Microsoft.StyleCop.CSharp.SpecificationRules", "SA1401:FieldsMustBePrivate", Justification = @"Relaxing it a bit.")]
            [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1214:ReadonlyFieldsMustAppearBeforeNonReadonlyFields", Justification = @"Maintained for convenience")]
            public IEnumerable<ISubDeviceModel> SubDevices { get; set; }
        }

        private class PhysicalDeviceChannels
        {
            [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP2104:StaticFieldDeclarationsMustNotBeUsedInNonSingletonClasses", Justification = @"We allow this as it's only private the outside doesn't care")]
            [SuppressMessage("Microsoft.StyleCop.CSharp.SpecificationRules", "SA1401:FieldsMustBePrivate", Justification = @"Relaxing it a bit.")]
            [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1214:ReadonlyFieldsMustAppearBeforeNonReadonlyFields", Justification = @"Maintained for convenience")]
            public IPhysicalDeviceModel PhysicalDevice { get; set; }

            [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP2104:StaticFieldDeclarationsMustNotBeUsedInNonSingletonClasses", Justification = @"We allow this as it's only private the outside doesn't care")]
            [SuppressMessage("Microsoft.StyleCop.CSharp.SpecificationRules", "SA1401:FieldsMustBePrivate", Justification = @"Relaxing it a bit.")]
            [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1214:ReadonlyFieldsMustAppearBeforeNonReadonlyFields", Justification = @"Maintained for convenience")]
            public IEnumerable<IChannelModel> Channels { get; set; }
        }
    }
}
