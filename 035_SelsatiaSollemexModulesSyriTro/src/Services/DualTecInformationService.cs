/*
 * Looks up DualTec channel information and sensor or actuator mapping lists for channel
 * connectables. It prefers data from the persistence provider and falls back to package-based
 * lookups. Single-item methods either try the connectable and then its related channel mapping
 * (GetChannelInformation), or take persisted mappings first and otherwise query the mapping
 * service (GetMappings). That query uses the package id from GetPackageId and the channel and
 * style URNs read by the parameter investigator. Array overloads fan out over the single-item
 * methods, drop nulls and remove duplicates. GetPossibleActuatorMappings works inside a repository
 * the caller supplies and matches against the sensor's URNs. All collaborators are set once in the
 * constructor, and the class keeps no other mutable state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services.PersistenceInformation;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
    /// <summary>
    /// Service to get the dual tec information for a urn
    /// </summary>
    public class DualTecInformationService : IDualTecInformationService
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(DualTecInformationService));

        private readonly IDualTecPersistenceInformationProvider persistenceInformationProvider;
        private readonly IDualTecPackageInformationProvider packageInformationProvider;
        private readonly IDualTecInformationParameterInvestigator dualTecInformationParameterInvestigator;
        private readonly IDualTecMappingService dualTecMappingService;
        /// <summary>
        /// Opens a repository whenever a lookup needs one; GetChannelInformation passes the
        /// caller's repository, which may be null, into CreateRepository.
        /// </summary>
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IChannelConnectorConnectableProvider channelConnectorConnectableProvider;

        public DualTecInformationService(
            IDualTecPackageInformationProvider packageInformationProvider,
            IDualTecPersistenceInformationProvider persistenceInformationProvider,
            IDualTecInformationParameterInvestigator dualTecInformationParameterInvestigator,
            IDualTecMappingService dualTecMappingService,
            IRepositoryFactory repositoryFactory,
            IChannelConnectorConnectableProvider channelConnectorConnectableProvider)
        {
            this.packageInformationProvider = packageInformationProvider;
            this.persistenceInformationProvider = persistenceInformationProvider;
            this.dualTecInformationParameterInvestigator = dualTecInformationParameterInvestigator;
            this.dualTecMappingService = dualTecMappingService;
            this.repositoryFactory = repositoryFactory;
            this.channelConnectorConnectableProvider = channelConnectorConnectableProvider;
        }

        /// <inheritdoc />
        public IEnumerable<IDualTecChannelInformation> GetActuatorInformation(params IChannelConnectorConnectable[] connectables)
        {
            // Each connectable goes through the single-item overload, and results that are null
            // are filtered out. Distinct then uses the information type's own equality, so two
            // connectables that resolve to equal information give one entry.
            return connectables
                .SelectWhere(GetActuatorInformation, info => info != null)
                .Distinct();
        }

        /// <inheritdoc />
        public IDualTecChannelInformation GetActuatorInformation(IChannelConnectorConnectable connectable)
        {
            // If the connectable itself has no persisted actuator information,
            // GetChannelInformation retries with its related channel mapping.
            return GetChannelInformation(connectable, con => persistenceInformationProvider.GetActuatorInformation(con));
        }

        /// <inheritdoc />
        public IEnumerable<IDualTecChannelInformation> GetSensorInformation(params IChannelConnectorConnectable[] connectables)
        {
            return connectables
                .SelectWhere(GetSensorInformation, info => info != null)
                .Distinct();
        }

        /// <inheritdoc />
        public IDualTecChannelInformation GetSensorInformation(IChannelConnectorConnectable connectable)
        {
            return GetChannelInformation(connectable, con => persistenceInformationProvider.GetSensorInformation(con));
        }

        /// <inheritdoc />
        public IEnumerable<IPackageDualTecMapping> GetActuatorMappings(params IChannelConnectorConnectable[] connectables)
        {
            // GetMappings never returns null, so connectables without mappings simply add nothing
            // to the flattened sequence before duplicates are removed.
            return connectables
                .SelectMany(GetActuatorMappings)
                .Distinct();
        }

        /// <inheritdoc />
        public IEnumerable<IPackageDualTecMapping> GetActuatorMappings(IChannelConnectorConnectable connectable)
        {
            // Passing false selects the persisted actuator mappings and the mapping service's
            // actuator query instead of the sensor ones.
            return GetMappings(connectable, false);
        }

        /// <inheritdoc />
        public IEnumerable<IPackageDualTecMapping> GetSensorMappings(params IChannelConnectorConnectable[] connectables)
        {
            return connectables
                .SelectMany(GetSensorMappings)
                .Distinct();
        }

        /// <inheritdoc />
        public IEnumerable<IPackageDualTecMapping> GetSensorMappings(IChannelConnectorConnectable connectable)
        {
            return GetMappings(connectable);
        }

        /// <inheritdoc />
        public IEnumerable<IPackageDualTecMapping> GetPossibleActuatorMappings(ISlotConnectableChannel connectable, IChannelConnectorConnectable sensor,
            IRepository repository)
        {
            // The sensor must yield a package id, a channel URN and a style URN; if any of the
            // three is missing, the result is an empty array.
            string packageId = GetPackageId(repository, sensor);
            if (packageId == null)
            {
                return Array.Empty<IPackageDualTecMapping>();
            }

            // The URN parameters come from the sensor or, failing that, its related channel
            // mapping, looked up in the caller's repository. A missing parameter gives null
            // through the null-conditional ValueString.
            string dualTecChannelUrn = GetChannelInformation(
                    sensor,
                    sen => dualTecInformationParameterInvestigator.GetChannelUrn(sen),
                    repository)
                ?.ValueString;
            if (dualTecChannelUrn == null)
            {
                return Array.Empty<IPackageDualTecMapping>();
            }

            string dualTecStyleUrn = GetChannelInformation(
                    sensor,
                    sen => dualTecInformationParameterInvestigator.GetStyleUrn(sen),
                    repository)
                ?.ValueString;
            if (dualTecStyleUrn == null)
            {
                return Array.Empty<IPackageDualTecMapping>();
            }

            // Only channel view models and channel mapping models are handled; any other
            // connectable type falls through to the empty result at the end.
            switch (connectable)
            {
                case IChannelviewModel channel:
                    // The package provider is asked first for this channel's actuator mappings
                    // against the sensor's URNs, and a non-empty answer is returned directly.
                    IPackageDualTecMapping[] packageMapping = packageInformationProvider.GetActuatorMappings(
                        packageId,
                        channel.Urn,
                        channel.ChannelTypeId,
                        channel.ChannelTypeUrn,
                        dualTecChannelUrn,
                        dualTecStyleUrn
                    )?.ToArray();
                    if (packageMapping != null && packageMapping.Any())
                    {
                        return packageMapping;
                    }

                    // Otherwise the channel's associated channel mappings are used: their
                    // persisted actuator information is filtered to mappings whose sensor side
                    // matches. Example: sensor URNs (C1, S1) and mappings with sensor sides (C1,
                    // S1) and (C1, S2) return only the first.
                    IChannelMappingModel[] channels = repository.GetAssociatedEntities<IChannelMappingModel>(channel, QualifiedName.ChannelMapping2ChannelAssociation)?.ToArray();

                    if (channels == null)
                    {
                        break;
                    }

                    // Only the first associated channel mapping is consulted; any further ones are
                    // ignored.
                    IChannelMappingModel actuator = channels.FirstOrDefault();

                    if (actuator == null)
                    {
                        break;
                    }

                    IDualTecChannelInformation channelInformation = persistenceInformationProvider.GetActuatorInformation(actuator);

                    if (channelInformation == null)
                    {
                        break;
                    }

                    // String.Equals on the sensor's URN gives ordinal value equality, and a
                    // mapping with a null sensor URN simply does not match.
                    return channelInformation.Mappings
                        .Where(map => dualTecChannelUrn.Equals(map.SensorChannelUrn) && dualTecStyleUrn.Equals(map.SensorStyleUrn))
                        .ToArray();

                case IChannelMappingModel mapping:
                    // A mapping model skips the package lookup and filters its own persisted
                    // information with the same sensor-side match.
                    IDualTecChannelInformation mappingInformation = persistenceInformationProvider.GetConnetableInformation(mapping);

                    if (mappingInformation == null)
                    {
                        break;
                    }

                    return mappingInformation
                        .Mappings
                        .Where(map => dualTecChannelUrn.Equals(map.SensorChannelUrn) && dualTecStyleUrn.Equals(map.SensorStyleUrn))
                        .ToArray();
            }

            // Reached after any break above or for an unhandled connectable type.
            return Array.Empty<IPackageDualTecMapping>();
        }

        /// <inheritdoc />
        public bool IsActuator(IChannelConnectorConnectable connectable)
        {
            // Answered only from persisted data, without opening a repository.
            return persistenceInformationProvider.IsActuator(connectable);
        }

        /// <inheritdoc />
        public bool IsSensor(IChannelConnectorConnectable connectable)
        {
            return persistenceInformationProvider.IsSensor(connectable);
        }

        /// <inheritdoc />
        public bool IsActuator(IDualTecChannelInformation channelInformation)
        {
            // The result is true only when every mapping's actuator side equals the information's
            // channel and style URNs, compared with string ==. Enumerable.All is true for an empty
            // Mappings, so information without mappings counts as both actuator and sensor.
            return channelInformation.Mappings
                .All(mapping => IsActuatorMapping(mapping, channelInformation));
        }

        /// <inheritdoc />
        public bool IsSensor(IDualTecChannelInformation channelInformation)
        {
            return channelInformation.Mappings
                .All(mapping => IsSensorMapping(mapping, channelInformation));
        }

        /// <inheritdoc />
        public IEnumerable<IPackageDualTecMapping> GetChannelsMappings(params IDualTecChannelInformation[] channelsInformation)
        {
            // Flattens the mappings of all given information objects, removes duplicates and
            // materializes an array.
            return channelsInformation
                .SelectMany(channelInformation => channelInformation.Mappings)
                .Distinct()
                .ToArray();
        }

        /// <summary>
        /// Reads the package id from a give repository from an <paramref name="connectable"/>
        /// </summary>
        /// <param name="repository">To read from</param>
        /// <param name="connectable">to read from, can be a channel or a mapping</param>
        /// <returns>Id if there is a package, other wise NULL</returns>
        private string GetPackageId(IRepository repository, IChannelConnectorConnectable connectable)
        {
            // A related channel mapping that is a sensor takes its package id from the first
            // physical device associated with it. Otherwise the connectable's parent physical
            // device supplies it. A sensor mapping with no associated device yields null without
            // trying the parent.
            IChannelMappingModel rootModel = channelConnectorConnectableProvider.GetRelatedChannelMapping(connectable, repository);
            if (rootModel != null && IsSensor(rootModel))
            {
                IPhysicalDeviceModel[] physicalDevices = repository.GetAssociatedEntities<IPhysicalDeviceModel>(rootModel, QualifiedName.ChannelMapping2DeviceAssociation)?.ToArray();

                // Null when the association returns null, is empty, or the first device has no
                // package id.
                return physicalDevices == null ? null : physicalDevices.FirstOrDefault()?.PackageId;
            }

            IPhysicalDeviceModel parent = repository.GetParent<IPhysicalDeviceModel>(connectable);
            return parent?.PackageId;
        }

        /// <summary>
        /// Gets a list of package mappings for the given connectable. Based on are sensor or actuator.
        /// </summary>
        /// <param name="connectable">For mapping</param>
        /// <param name="getSensorMappings">If TRUE, we want to get the sensor values the connectable is. (So a mapping or a channel)</param>
        /// <returns>List of mappings</returns>
        private IEnumerable<IPackageDualTecMapping> GetMappings(IChannelConnectorConnectable connectable, bool getSensorMappings = true)
        {
            // Persisted mappings win when they are non-empty; a null or empty result falls through
            // to computing mappings from the package.
            IPackageDualTecMapping[] cachedPackageMappings = (getSensorMappings
                    ? persistenceInformationProvider.GetSensorMappings(connectable)
                    : persistenceInformationProvider.GetActuatorMappings(connectable))
                ?.ToArray();
            if (cachedPackageMappings != null && cachedPackageMappings.Any())
            {
                return cachedPackageMappings;
            }

            // The repository is created here only for the package id lookup and is disposed on
            // every return path, including the early ones.
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                string packageId = GetPackageId(repository, connectable);
                if (packageId == null)
                {
                    return Array.Empty<IPackageDualTecMapping>();
                }

                // Unlike GetPossibleActuatorMappings, the URNs are read from the connectable
                // alone, with no fallback to its related channel mapping.
                string dualTecChannelUrn = dualTecInformationParameterInvestigator.GetChannelUrn(connectable)?.ValueString;
                if (dualTecChannelUrn == null)
                {
                    return Array.Empty<IPackageDualTecMapping>();
                }

                string dualTecStyleUrn = dualTecInformationParameterInvestigator.GetStyleUrn(connectable)?.ValueString;
                if (dualTecStyleUrn == null)
                {
                    return Array.Empty<IPackageDualTecMapping>();
                }

                IPackageDualTecMapping[] packageMapping;
                if (getSensorMappings)
                {
                    packageMapping = dualTecMappingService.GetSensorMappings(packageId, dualTecChannelUrn, dualTecStyleUrn)?.ToArray();
                }
                else
                {
                    packageMapping = dualTecMappingService.GetActuatorMappings(packageId, dualTecChannelUrn, dualTecStyleUrn)?.ToArray();
                }

                // A null from the mapping service becomes an empty array, so the plural overloads'
                // SelectMany never receives null.
                if (packageMapping == null)
                {
                    return Array.Empty<IPackageDualTecMapping>();
                }

                return packageMapping;
            }
        }

        /// <summary>
        /// Gets information from a connectable. Checks the connectable or its related channel mapping.
        /// </summary>
        /// <param name="connectable">Connectable to get information from</param>
        /// <param name="getInformation">Information retrieve method</param>
        /// <param name="repository">to read from</param>
        /// <typeparam name="T">Type</typeparam>
        /// <returns>The wanted information or the default value</returns>
        private T GetChannelInformation<T>(IChannelConnectorConnectable connectable, Func<IChannelConnectorConnectable, T> getInformation, IRepository repository = null)
        {
            // The connectable is tried first, and a non-null result returns without creating any
            // repository. For an unconstrained T the null check is always true when T is a
            // non-nullable value type.
            T result = getInformation(connectable);

            if (result != null)
            {
                return result;
            }

            // The repository from the factory, built from the optional caller repository, is
            // disposed when this block ends.
            using (IRepository repo = repositoryFactory.CreateRepository(repository))
            {
                IChannelMappingModel deviceModel = channelConnectorConnectableProvider.GetRelatedChannelMapping(connectable, repo);
                if (deviceModel != null)
                {
                    // The same lookup is repeated on the related channel mapping, so parameters
                    // stored there also count for the connectable.
                    T information = getInformation(deviceModel);

                    if (information != null)
                    {
                        return information;
                    }
                }
            }

            // Null for reference types when neither the connectable nor its related channel
            // mapping yields information.
            return default;
        }

        /// <summary>
        /// Check if a mapping is for an actuator.
        /// </summary>
        private static readonly Func<IPackageDualTecMapping, IDualTecChannelInformation, bool> IsActuatorMapping =
            (map, info) => map.ActuatorChannelUrn == info.DualTecChannelUrn && map.ActuatorStyleUrn == info.DualTecStyleUrn;

        /// <summary>
        /// Check if a mapping is for an sensor.
        /// </summary>
        private static readonly Func<IPackageDualTecMapping, IDualTecChannelInformation, bool> IsSensorMapping =
            (map, info) => map.SensorChannelUrn == info.DualTecChannelUrn && map.SensorStyleUrn == info.DualTecStyleUrn;
    }
}
