/*
 * Creates, finds and deletes channel mappings in a repository. Each new mapping is linked to its
 * hosting device and to either a channelview or a device channel. One datapointview is then built
 * per datapoint definition of the channel's package definition. Both Create overloads go through
 * one builder: it picks names against the mappings already under the project, fills the type URNs
 * and optional parameter sets, stores the mapping and its associations, and passes the
 * datapointviews to the datapointview service. Lookups open a repository through the factory and
 * dispose it on return, and deletion can be made to depend on the mapping having no channel or
 * channelview left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using log4net;

namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
    public class ChannelMappingService : IChannelMappingService
    {
        /// <summary>
        /// Entity and logical names share one template; the validator derives a value from it that
        /// is not in the matching set of existing names.
        /// </summary>
        private const string EntityNameTemplate = "ChannelMapping";
        private const string LogicalNameTemplate = "ChannelMapping";
        /// <summary>
        /// Turns a freshly created id into the model object; called once for each new mapping.
        /// </summary>
        private readonly Func<IIdObject, IChannelMappingModel> mappingCreator;
        private readonly IPropertyValidator nameValidator;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IParameterSetsModelFactory parameterSetsModelFactory;
        private readonly IDatapointviewService datapointviewService;
        private readonly IPackageDefinitionProvider packageDefinitionProvider;
        /// <summary>
        /// Receives the new datapointview id and the datapoint definition's Index.
        /// </summary>
        private readonly Func<IIdObject, int, IDatapointviewModel> datapointviewModelCreator;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IObvobexChannelMappingParameterInvestigator obvobexChannelMappingParameterInvestigator;

        public ChannelMappingService(Func<IIdObject, IChannelMappingModel> mappingCreator,
                                     IPropertyValidator nameValidator, ICurrentProjectProvider currentProjectProvider,
                                     IParameterSetsModelFactory parameterSetsModelFactory,
                                     IDatapointviewService datapointviewService,
                                     Func<IIdObject, int, IDatapointviewModel> datapointviewModelCreator,
                                     IRepositoryFactory repositoryFactory,
                                     IObvobexChannelMappingParameterInvestigator obvobexChannelMappingParameterInvestigator,
                                     IPackageDefinitionProvider packageDefinitionProvider)
        {
            this.mappingCreator = mappingCreator;
            this.nameValidator = nameValidator;
            this.currentProjectProvider = currentProjectProvider;
            this.parameterSetsModelFactory = parameterSetsModelFactory;
            this.datapointviewService = datapointviewService;
            this.datapointviewModelCreator = datapointviewModelCreator;
            this.repositoryFactory = repositoryFactory;
            this.obvobexChannelMappingParameterInvestigator = obvobexChannelMappingParameterInvestigator;
            this.packageDefinitionProvider = packageDefinitionProvider;
        }

        /// <summary>
        /// Button-to-channel case: the mapping is associated with channelview instead of
        /// deviceChannel. deviceChannel is still used to find the project and is passed on when
        /// datapoints are associated.
        /// </summary>
        public IChannelMappingModel Create(IChannelviewModel channelview, IChannelModel deviceChannel, ICrossDeviceFeatureResult supportedFeatureResult, IRepository repository)
        {
            return CreateChannelMappingAndDependencies(deviceChannel, supportedFeatureResult, repository, channelview);
        }

        /// <summary>
        /// Device-feature-to-device-channel case: the mapping is marked SlotToChannel and
        /// associated directly with deviceChannel.
        /// </summary>
        public IChannelMappingModel Create(IChannelModel deviceChannel, ICrossDeviceFeatureResult supportedFeatureResult, IRepository repository)
        {
            return CreateChannelMappingAndDependencies(deviceChannel, supportedFeatureResult, repository);
        }

        /// <summary>
        /// Deletes whatever associations remain; DeleteChannelMappingIfUnconnected is the checked
        /// variant.
        /// </summary>
        public void Delete(IChannelMappingModel channelMapping, IRepository repository) => repository.Delete(channelMapping);

        public void DeleteChannelMappingIfUnconnected(IChannelMappingModel channelMapping, IRepository repository)
        {
            // Short-circuits, so channelviews are queried only when no channel is associated; a
            // null associated collection counts as no association.
            if (HasAssociatedChannels(channelMapping, repository) || HasAssociatedChannelviews(channelMapping, repository))
                return;
            repository.Delete(channelMapping);
        }

        /// <summary>
        /// Gets all channel mappings (of one channel) or all from current project(s), from the database. May return <c>null</c>.
        /// </summary>
        public IObservableCollection<IChannelMappingModel> GetChannelMappings(IRepository repository = null, IServiceObject channelOrChannelview = null)
        {
            // The optional repository is handed to the factory, and whatever it returns is
            // disposed when the method exits, so every result is fetched inside this scope.
            using (var lifetimeRepository = repositoryFactory.CreateRepository(repository))
            {
                // A channel or channelview yields only its own mappings, while any other object
                // type yields null with a debug log; with no object given, the mappings under the
                // current opened project are returned, or null when no project is open.
                if (channelOrChannelview != null)
                    switch (channelOrChannelview)
                    {
                        case IChannelviewModel _:
                        case IChannelModel _:
                            return lifetimeRepository.GetAssociatedEntities<IChannelMappingModel>(channelOrChannelview, QualifiedName.ChannelMappings);
                        default:
                            Log.Debug($"Can't get channel mappings for '{channelOrChannelview.GetType().Name}");
                            return null;
                    }
                var projectModel = currentProjectProvider.GetCurrentOpenedProject();
                return projectModel == null ? null : lifetimeRepository.GetChildCollection<IChannelMappingModel>(projectModel, QualifiedName.ChannelMappings);
            }
        }

        public IObservableCollection<IChannelModel> GetAssociatedChannels(IChannelMappingModel channelMapping)
        {
            // Opens its own repository rather than taking one from the caller.
            using (var repository = repositoryFactory.CreateRepository())
                return repository.GetAssociatedEntities<IChannelModel>(channelMapping, QualifiedName.ChannelMapping2ChannelAssociation);
        }

        private IChannelMappingModel CreateChannelMappingAndDependencies(IChannelModel deviceChannel, ICrossDeviceFeatureResult supportedFeatureResult, IRepository repository, IChannelviewModel channelview = null)
        {
            // The project is the repository parent of deviceChannel, in the channelview case as
            // well.
            var project = GetCurrentProject(deviceChannel, repository);

            var channelMapping = CreateChannelMapping(repository, supportedFeatureResult, project);
            if (channelMapping == null)
            {
                Log.Debug("Failed to create channel mapping.");
                return null;
            }
            // The mapping is stored first and then linked to the hosting device in both cases,
            // before the case-specific association below.
            repository.Create(channelMapping);
            repository.CreateAssociation(channelMapping, supportedFeatureResult.HostingDevice, QualifiedName.ChannelMapping2DeviceAssociation, null, null);

            // Determine associations to create
            if (channelview != null)
                // case button to channel to device feature
                repository.CreateAssociation(channelMapping, channelview, QualifiedName.ChannelMapping2ChannelViewAssociation, null, null);
            else
            {
                // case device feature to device channel
                obvobexChannelMappingParameterInvestigator.SetConnectionType(channelMapping, ChannelMappingConnectionType.SlotToChannel);
                repository.CreateAssociation(channelMapping, deviceChannel, QualifiedName.ChannelMapping2ChannelAssociation, null, null);
            }

            // Waits synchronously on the async lookup by package id and channel type URN; a null
            // definition skips datapoint creation.
            var channelDefinition = packageDefinitionProvider.GetChannelAsync(supportedFeatureResult.HostingDevice.PackageId, supportedFeatureResult.SupportedFeature.ChannelTypeUrn).Result;
            var datapointDefinitions = channelDefinition?.DataPoints.ToArray();
            if (datapointDefinitions != null)
            {
                // ToArray drives the lazy iterator, and only that enumeration runs
                // repository.Create for each datapointview.
                var datapointviews = CreateDatapointviews(repository, channelMapping, datapointDefinitions).ToArray();
                if (datapointviews != null && datapointviews.Any())
                {
                    datapointviewService.AssociateDatapoints(channelMapping, deviceChannel, datapointviews, supportedFeatureResult, repository);
                    return channelMapping;
                }
            }
            // Reached when the definition is missing or produced no datapointviews; the mapping is
            // still returned, only without datapoints.
            Log.Debug($"Failed to find any datapoint definitions for channel '{supportedFeatureResult.SupportedFeature.ChannelTypeUrn}' of package '{supportedFeatureResult.HostingDevice.PackageId}'.");
            return channelMapping;
        }

        /// <summary>
        /// Resolves the parent project of the given entity, not the globally opened project.
        /// </summary>
        private IProjectModel GetCurrentProject(IServiceObject entity, IRepository repository) => repository.GetParent<IProjectModel>(entity);

        private IChannelMappingModel CreateChannelMapping(IRepository repository, ICrossDeviceFeatureResult supportedFeatureResult, IProjectModel project)
        {
            // Names are gathered only from mappings under this project, so uniqueness holds per
            // project.
            GetExistingNames(repository, project, out var existingEntityNames, out var existingLogicalNames);

            var entityName = nameValidator.CreateValidValue(existingEntityNames, EntityNameTemplate);
            var logicalName = nameValidator.CreateLogicalName(existingLogicalNames, LogicalNameTemplate);

            // The id is created under the project's ChannelMappings collection.
            var channelMapping = mappingCreator(IdObject.CreateNewId(project, QualifiedName.ChannelMappings));
            channelMapping.LogicalName = logicalName;
            channelMapping.EntityName = entityName;
            channelMapping.ChannelTypeUrn = supportedFeatureResult.SupportedFeature.ChannelTypeUrn;
            channelMapping.FeatureTypeUrn = supportedFeatureResult.FeatureTypeUrn;
            channelMapping.MappingTypeUrn = supportedFeatureResult.SupportedFeature.MappingTypeUrn;
            // Parameter sets are attached only when at least one exists; null at either level
            // counts as none.
            if (supportedFeatureResult.ParameterSets?.ParameterSets?.Any() == true)
                channelMapping.ParameterSetsModel = parameterSetsModelFactory.Create(supportedFeatureResult);
            return channelMapping;
        }

        /// <summary>
        /// A null child collection becomes an empty array so the name scan can iterate without a
        /// check.
        /// </summary>
        private IChannelMappingModel[] GetExistingMappings(IRepository repository, IProjectModel project) => repository.GetChildCollection<IChannelMappingModel>(project, QualifiedName.ChannelMappings)?.ToArray() ?? Array.Empty<IChannelMappingModel>();

        private void GetExistingNames(IRepository repository, IProjectModel project, out HashSet<string> existingEntityNames, out HashSet<string> existingLogicalNames)
        {
            var existingMappings = GetExistingMappings(repository, project);

            existingEntityNames = new HashSet<string>();
            existingLogicalNames = new HashSet<string>();

            foreach (var channelMappingModel in existingMappings)
            {
                // Blank names are skipped. Example: two mappings with logical name "A" — the first
                // Add returns true, the second returns false and a debug line is logged; duplicate
                // entity names collapse without a log.
                if (!string.IsNullOrWhiteSpace(channelMappingModel.EntityName))
                    existingEntityNames.Add(channelMappingModel.EntityName);
                if (string.IsNullOrWhiteSpace(channelMappingModel.LogicalName) || existingLogicalNames.Add(channelMappingModel.LogicalName))
                    continue;
                Log.Debug($"Channel mapping logical name \"{channelMappingModel.LogicalName}\" is used multiple times.");
            }
        }

        private IEnumerable<IDatapointviewModel> CreateDatapointviews(IRepository repository, IChannelMappingModel channelMappingModel, params IChannelDataPointDefinition[] datapointDefinitions)
        {
            // Without a mapping URI nothing is yielded, so the caller ends up with an empty array
            // and logs the failure message.
            var channelMappingUri = channelMappingModel?.Id?.UriString;
            if (string.IsNullOrWhiteSpace(channelMappingUri))
                yield break;
            foreach (var dataPointDefinition in datapointDefinitions)
            {
                // Each datapointview gets a new id under the mapping's
                // ChannelMappingDatapointviews collection; a null id skips that definition.
                var datapointViewId = IdObject.CreateNewId(channelMappingUri, QualifiedName.ChannelMappingDatapointviews);
                if(datapointViewId == null)
                    continue;
                var datapointView = datapointviewModelCreator(datapointViewId, dataPointDefinition.Index);
                datapointView.TypeUrn = dataPointDefinition.Value.Urn;
                // Entity and logical name both take the definition's Name, while TypeUrn comes
                // from the definition's value.
                datapointView.EntityName = dataPointDefinition.Name;
                datapointView.LogicalName = dataPointDefinition.Name;
                // Created in the repository as the iterator advances, one entity per yielded item.
                repository.Create(datapointView);
                yield return datapointView;
            }
        }

        private bool HasAssociatedChannels(IChannelMappingModel channelMapping, IRepository repository)
        {
            var associatedChannels = repository.GetAssociatedEntities<IChannelModel>(channelMapping, QualifiedName.ChannelMapping2ChannelAssociation);
            return associatedChannels?.Any() == true;
        }

        private bool HasAssociatedChannelviews(IChannelMappingModel channelMapping, IRepository repository)
        {
            var associatedChannelviews = repository.GetAssociatedEntities<IChannelviewModel>(channelMapping, QualifiedName.ChannelMapping2ChannelViewAssociation);
            return associatedChannelviews?.Any() == true;
        }

        /// <summary>
        /// Shared logger for the debug messages of every instance.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ChannelMappingService));
    }
}
