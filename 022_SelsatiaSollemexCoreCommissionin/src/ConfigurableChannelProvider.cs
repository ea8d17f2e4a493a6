/*
 * Finds the channel on a physical device that carries component configuration. The device's
 * package is taken from the project collection first, then from the local one. The package's
 * components-state version decides which channel type URNs are accepted. The device's functions
 * and their channels are then walked in a fresh repository, and the first channel with an accepted
 * type URN is returned. For version 1, an absent version or an unrecognised version, the accepted
 * set is the base components URN plus every channel type derived from it, directly or through
 * other derived types.
 */
namespace Selsatia.Sollemex.Core.Commissioning
{
    using System.Collections.Generic;
    using System.Linq;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.DevicePackage;
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Universal.Logging;
    using Selsatia.Sollemex.Universal.Types;

    public class ConfigurableChannelProvider : IConfigurableChannelProvider
    {
        public const string ComponentsConfigurationUrn = "de.selsatia.schema.channels.GdsDeviceComponentsConfiguration";
        public const string DualTecConfigurationUrn = "de.selsatia.schema.channels.DualTec.App";

        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(ConfigurableChannelProvider));

        private readonly IRepositoryFactory repositoryFactory;
        private readonly IProjectDevicePackageCollection projectDevicePackageCollection;
        private readonly ILocalDevicePackageCollection localDevicePackageCollection;

        public ConfigurableChannelProvider(IRepositoryFactory repositoryFactory, IProjectDevicePackageCollection projectDevicePackageCollection, ILocalDevicePackageCollection localDevicePackageCollection)
        {
            this.repositoryFactory = repositoryFactory;
            this.projectDevicePackageCollection = projectDevicePackageCollection;
            this.localDevicePackageCollection = localDevicePackageCollection;
        }

        public IChannelSimpleModel GetChannel(IPhysicalDeviceModel physicalDeviceModel)
        {
            // Project packages take precedence over local ones. If both lookups yield null,
            // devicePackage is null and reading its version below throws, so the package must be
            // present in one of the two collections.
            var devicePackage = this.projectDevicePackageCollection[physicalDeviceModel.PackageId] ?? this.localDevicePackageCollection[physicalDeviceModel.PackageId];

            IList<string> urns;
            // Major version 2 accepts only the DualTec URN. An absent version, major 1 and any
            // other major all use the derived-channel search.
            switch (devicePackage.GdsDeviceChannelComponentsStateVersion?.Major)
            {
                case null:
                case 1:
                    urns = this.FindDerivedChannels(ComponentsConfigurationUrn, devicePackage).ToList();
                    break;
                case 2:
                    urns = new[] { DualTecConfigurationUrn };
                    break;
                default:
                    urns = this.FindDerivedChannels(ComponentsConfigurationUrn, devicePackage).ToList();
                    break;
            }

            // The repository is disposed even on the early return inside the loops. Functions are
            // walked in order and channels within each, so the first match in that order is
            // returned; null comes back when nothing matches.
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                foreach (var subDeviceModel in repository.GetChildCollection<ISubDeviceModel>(physicalDeviceModel, QualifiedName.Functions))
                {
                    foreach (var channel in repository.GetChildCollection<IChannelSimpleModel>(subDeviceModel, QualifiedName.Channels))
                    {
                        // This is an exact, case-sensitive comparison of the channel's type URN
                        // against each accepted URN.
                        if (urns.Any(channel.TypeUrn.Equals))
                        {
                            return channel;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Lazily yields the base URN first, then goes depth-first through every channel definition
        /// whose base type equals it, recursing on each derived URN. Example: if B derives from A
        /// and C derives from B, asking for A yields A, B, C.
        /// </summary>
        private IEnumerable<string> FindDerivedChannels(string baseUrn, IPackageDeviceModel package)
        {
            yield return baseUrn;

            // The definitions are snapshotted once per recursion level. A missing package or
            // definition collection is only logged, which leaves the URN already yielded as the
            // sole result at that level.
            var channelDefinitions = package?.ChannelDefinitionCollection?.ToArray();
            if (channelDefinitions != null)
            {
                foreach (var channelDefinition in channelDefinitions)
                {
                    // Definitions with a blank URN are skipped, so no empty type enters the
                    // accepted set.
                    if (baseUrn.Equals(channelDefinition.BaseTypeUrn) && !string.IsNullOrWhiteSpace(channelDefinition.Urn))
                    {
                        foreach (var x in FindDerivedChannels(channelDefinition.Urn, package))
                        {
                            yield return x;
                        }
                    }
                }
            }
            else
            {
                Log.Debug($"Failed to find derived channel(s) for '{baseUrn}' of package '{package?.PackageId ?? "unknown"}'.");
            }
        }
    }
}
