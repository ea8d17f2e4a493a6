/*
 * Duplicates a function entity into a copy target and rebuilds its links in a fixed order. The
 * stored source is cloned under a new ChannelViews id, renamed, created in the repository, and
 * then its location sort position, profile, trade, device and channel-mapping associations are
 * copied. Channel assignment depends on the copy's assignment type and the project, and group
 * addresses and datapoint-view children are copied last. The public entry returns the new sort
 * index together with the copy, while functions marked as sensor representations yield an empty
 * result and keep the predecessor index.
 */
namespace Selsatia.Sollemex.Modules.Visualization.Operations
{
    using System;
    using System.Linq;

    using Autofac.Features.Indexed;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Channel;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Operations;
    using Selsatia.Sollemex.Modules.Visualization.Contracts;
    using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Logging;
    using Selsatia.Sollemex.Universal.Types;

    using log4net;
    using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

    public class FunctionDuplicateOperation : IAssociationDuplicateOperation
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(FunctionDuplicateOperation));

        private readonly IModelDuplicator duplicator;

        private readonly IAssociationDuplicationHandler associationHandler;

        private readonly IFunctionService functionService;

        private readonly ICurrentProjectProvider projectProvider;

        private readonly IParentChildHandler parentChildHandler;

        /// <summary>
        /// Keyed by assignment type, but only the AutoWired entry is ever resolved, in
        /// AssignedAutoWiredChannel.
        /// </summary>
        private readonly IIndex<DataAssignmentType, IAssociationDuplicateOperation> autoWiredAssociationDuplication;
        private readonly IDatapointviewService datapointviewService;

        public FunctionDuplicateOperation(
            IModelDuplicator duplicator,
            IAssociationDuplicationHandler associationHandler,
            IFunctionService functionService,
            ICurrentProjectProvider projectProvider,
            IParentChildHandler parentChildHandler,
            IIndex<DataAssignmentType, IAssociationDuplicateOperation> autoWiredAssociationDuplication,
            IDatapointviewService datapointviewService)
        {
            this.autoWiredAssociationDuplication = autoWiredAssociationDuplication;
            this.datapointviewService = datapointviewService;
            this.duplicator = duplicator;
            this.associationHandler = associationHandler;
            this.functionService = functionService;
            this.projectProvider = projectProvider;
            this.parentChildHandler = parentChildHandler;
        }

        public void Execute(IServiceObject copyTarget, IServiceObject copyMe, IRepository repository)
        {
            // Passes a null predecessor and discards the returned result.
            Execute(copyTarget, copyMe, repository, null);
        }
            
        public IDuplicationResult Execute(IServiceObject copyTarget, IServiceObject copyMe, IRepository repository, ISmartIndex predecessor)
        {
            if (!IsFunctionCopyable(copyMe))
            {
                // Nothing is created, and the caller's predecessor index is handed back unchanged
                // so later siblings keep their position.
                return new DuplicationResult(predecessor, new IServiceObject[] { });
            }

            // The clone is made from the repository's stored object, not from the passed instance,
            // and gets a fresh id in the current project's ChannelViews namespace.
            var entityCopy = this.duplicator.Execute<IFunctionModel>(
                GetEntity(copyMe, repository),
                IdObject.CreateNewId(this.projectProvider.GetCurrentOpenedProject(), QualifiedName.ChannelViews));

            // The copy is named before it is created in the repository, so it is stored with its
            // final names.
            this.functionService.SetUniqueLogicalName(entityCopy, copyMe as IGdsObject, repository);
            this.functionService.SetEntityNameCopy(entityCopy, repository);
            // The entity must be in the repository before any association is copied onto it below.
            repository.Create(entityCopy);

            this.associationHandler.CopySortAssociation(entityCopy, copyTarget, copyMe, QualifiedName.LocationsAndChannelViewsAssociation, repository, predecessor);
            this.associationHandler.CopyAssociations(entityCopy, copyMe, QualifiedName.ProfilesAndChannelViewsAssociation, repository);
            this.associationHandler.CopyAssociations(entityCopy, copyMe, QualifiedName.TradesAndChannelViewsAssociation, repository);
            // The device association must be copied before the auto-wired branch, because
            // GetAssociatedDevice reads it from the copy to build the channel mapping.
            this.associationHandler.CopyAssociations(entityCopy, copyMe, QualifiedName.ChannelViewsToPhysicalDevices, repository);
            this.associationHandler.CopyAssociations(entityCopy, copyMe, QualifiedName.ChannelMapping2ChannelViewAssociation, repository);

            // Auto-wired copies get a matching activated channel; other copies either share the
            // source's channel or, in SyriTro projects, fall back to default assignment types.
            if (DataAssignmentType.AutoWired.Equals(entityCopy.AssignmentType))
            {
                var assignedAutoWiredChannel = this.AssignedAutoWiredChannel(copyMe, repository, entityCopy);
                this.CreateChannelMapping(entityCopy, assignedAutoWiredChannel, repository);
            }
            else if (!projectProvider.GetCurrentOpenedProject().SyriTro)
            {
                this.associationHandler.CopyAssociations(entityCopy, copyMe, QualifiedName.ChannelViewsToChannels, repository);
            }
            else
            {
                datapointviewService.RestoreAssignmentTypeDefaults(entityCopy, repository);
            }

            // Runs after the channel handling, once the copy has its final channel links.
            this.associationHandler.Execute(copyMe, entityCopy, repository, QualifiedName.GroupAddresses);
            this.parentChildHandler.Execute(copyMe, entityCopy, repository, QualifiedName.DatapointViews);

            // The copy becomes the predecessor for the next duplicated sibling through the new
            // SmartIndex.
            return new DuplicationResult(new SmartIndex(predecessor, null), new[] { entityCopy });
        }

        /// <summary>
        /// Looks the object up again by the Id of the given one, so the duplicator always works on
        /// the stored state.
        /// </summary>
        private static IServiceObject GetEntity(IServiceObject entityOrAssociationModel, IRepository repository)
        {
            return repository.GetById<IServiceObject>(entityOrAssociationModel.Id);
        }

        /// <summary>
        /// A mapping needs a physical device. With no device linked to the copy, an error is logged
        /// and the copy is left without a channel mapping.
        /// </summary>
        private void CreateChannelMapping(IFunctionModel entityCopy, IChannelModel assignedAutoWiredChannel, IRepository repository)
        {
            var associatedDevice = this.GetAssociatedDevice(entityCopy, repository);
            if (associatedDevice != null)    
            {
                this.functionService.CreateChannelMappingIfFeaturesMatch(entityCopy, assignedAutoWiredChannel, associatedDevice, repository);
            }
            else
            {
                Log.Error($"Could not create channel mapping - associated device of function {entityCopy.LogicalName} not found.");
            }
        }

        /// <summary>
        /// Returns the Id of the first linked device, or null when the association yields no
        /// devices or no collection.
        /// </summary>
        private IIdObject GetAssociatedDevice(IFunctionModel entityCopy, IRepository repository)
        {
            var associatedDevices = repository.GetAssociatedEntities<IPhysicalDeviceModel>(entityCopy, QualifiedName.ChannelViewsToPhysicalDevices);
            return associatedDevices?.FirstOrDefault()?.Id;
        }

        /// <summary>
        /// Runs the keyed auto-wired operation with the copy as target and the source's first
        /// channel, which may be null, as the object to copy. It then prefers a channel now linked
        /// to the copy that mirrors the origin channel and its datapoints, and falls back to the
        /// origin channel when none matches or the origin has no datapoint collection.
        /// </summary>
        private IChannelModel AssignedAutoWiredChannel(IServiceObject copyMe, IRepository repository, IFunctionModel entityCopy)
        {
            var autoWiredOperation = this.autoWiredAssociationDuplication[DataAssignmentType.AutoWired];
            var originChannel = repository.GetAssociatedEntities<IChannelModel>(copyMe, QualifiedName.ChannelViewsToChannels).FirstOrDefault();
            autoWiredOperation.Execute(entityCopy, originChannel, repository);

            var originDatapoints = repository.GetChildCollection<IDeviceDataPointModel>(originChannel, QualifiedName.DeviceDataPoints)?.ToArray();
            if (originDatapoints is not null)
            {
                var activatedChannel = repository.GetAssociatedEntities<IChannelModel>(entityCopy, QualifiedName.ChannelViewsToChannels)
                    .FirstOrDefault(activatedChannel => ChannelsAreEquivalent(originChannel, originDatapoints, activatedChannel, repository));
                return activatedChannel ?? originChannel;
            }
            return originChannel;
        }

        private bool IsFunctionCopyable(IServiceObject serviceObject)
        {
            // Only functions whose OBVOBEX parameter set holds isSensorRepresentation equal to true
            // are refused. A missing set, a missing key or a value that cannot be read as bool all
            // allow copying.
            if (serviceObject is IFunctionModel functionModel && functionModel.ParameterSetsModel?.ContainsKey("OBVOBEX") == true)
            {
                if (functionModel.ParameterSetsModel["OBVOBEX"]?.ContainsKey("isSensorRepresentation") == true)
                {
                    functionModel.ParameterSetsModel["OBVOBEX"]["isSensorRepresentation"].TryGetValue<bool>(out var value);
                    if (value)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private bool ChannelsAreEquivalent(IChannelModel originChannel, IDeviceDataPointModel[] originDatapoints, IChannelModel activatedChannel, IRepository repository)
        {
            // The differing Index excludes the origin channel itself, and a disabled origin or a
            // null TypeUrn rules out every candidate.
            if (originChannel.Enabled && originChannel.Index != activatedChannel.Index &&
                originChannel.TypeUrn?.Equals(activatedChannel.TypeUrn) == true)
            {
                // A candidate without a datapoint collection never matches.
                if (repository.GetChildCollection<IDeviceDataPointModel>(activatedChannel, QualifiedName.DeviceDataPoints)?.ToArray() is { } activatedDatapoints)
                {
                    return ChannelDatapointsAreEquivalent(originDatapoints, activatedDatapoints);
                }
            }

            return false;
        }

        /// <summary>
        /// Counts must be equal, and each origin datapoint needs at least one matching candidate.
        /// Matching is not one-to-one: origin [A, A] against activated [A, B] gives true, origin
        /// [A, B] against [A, A] gives false. Two empty arrays give true.
        /// </summary>
        private bool ChannelDatapointsAreEquivalent(IDeviceDataPointModel[] originDatapoints, IDeviceDataPointModel[] activatedDatapoints)
        {
            bool equivalent = originDatapoints.Length == activatedDatapoints.Length;
            foreach (var originDatapoint in originDatapoints)
            {
                equivalent &= activatedDatapoints.Any(activatedDatapoint => ChannelDatapointAreEquivalent(originDatapoint, activatedDatapoint));
            }
            return equivalent;
        }

        private bool ChannelDatapointAreEquivalent(IDeviceDataPointModel originDatapoint, IDeviceDataPointModel activatedDatapoint)
        {
            // All five fields must be equal. A null LogicalName, type, subtype or Urn on the
            // origin side makes the pair unequal even when the other side is null too.
            if (originDatapoint.Index == activatedDatapoint.Index &&
                    originDatapoint.LogicalName?.Equals(activatedDatapoint.LogicalName) == true &&
                    originDatapoint.ValueTypeUrn?.Equals(activatedDatapoint.ValueTypeUrn) == true &&
                    originDatapoint.ValueSubtypeUrn?.Equals(activatedDatapoint.ValueSubtypeUrn) == true &&
                    originDatapoint.Urn?.Equals(activatedDatapoint.Urn) == true)
            {
                return true;
            }
            return false;
        }

    }
}
