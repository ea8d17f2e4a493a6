/*
 * Creates, updates and deletes visualization functions stored as children of a project, and links
 * them through a repository to devices, device channels, data point views, trades, locations,
 * users and function timer channels. Public methods either take a caller's repository and leave
 * saving to the caller, or open their own repository, do the work and save once under a change-log
 * key. Creating a function stores the model first, then adds its associations and data point
 * views, and, when the function is auto-wired, binds it to a device channel and may create a
 * channel mapping. Deleting a function releases its still-enabled timer and auto-wired channels,
 * runs the injected extra operations, removes user associations and the channel mapping, and
 * deletes the entity last. Enabling or disabling a channel sets Enabled and Visible together, on
 * the channel and on each of its device data points.
 */
namespace Selsatia.Sollemex.Modules.Visualization.Service
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Autofac.Features.Indexed;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.Channel;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Licensing;
    using Selsatia.Sollemex.Core.Contracts.Operations;
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;
    using Selsatia.Sollemex.Core.Contracts.Parameter;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using Selsatia.Sollemex.Core.Contracts.User.Model;
    using Selsatia.Sollemex.Core.Contracts.User.Service;
    using Selsatia.Sollemex.Core.Contracts.Validation;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
    using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
    using Selsatia.Sollemex.Modules.Visualization.Contracts.Models;
    using Selsatia.Sollemex.Modules.Visualization.Contracts.Operations;
    using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
    using Selsatia.Sollemex.Modules.Visualization.Models.Functions;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Logging;
    using Selsatia.Sollemex.Universal.Types;
    using log4net;
    using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

    public partial class FunctionService : IFunctionService, IFreeChannelService
    {
        /// <summary>
        /// IsSecurityAreaFunction compares against this URN, and IsAccessConfigurable rejects every
        /// function whose channel type equals it.
        /// </summary>
        public const string AlarmSystemSecurityAreaUrn = "de.selsatia.schema.channels.Alarm.SecurityAreaUI";

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(FunctionService));

        private readonly IRepositoryFactory repositoryFactory;

        private readonly IFunctionModelFactory functionModelFactory;

        private readonly ICurrentProjectProvider projectProvider;

        private readonly IPropertyValidator propertyNameValidator;

        private readonly ITradeService tradeService;

        private readonly ISmartIndexCalculator smartIndexCalculator;

        private readonly ITransferObjectFactory transferObjectFactory;

        private readonly ILogicalNamePatcher logicalNamePatcher;

        private readonly ILocalizationService localizationService;

        private readonly IEntityAutoWireChannelService functionAutoWireChannelService;

        private readonly IUserService userService;

        /// <summary>
        /// Builds the licence service for a device; CanAddFunctions reads CurrentCount and
        /// AbsoluteMax from it to decide whether more functions fit.
        /// </summary>
        private readonly Func<IPhysicalDeviceModel, IDeviceFeatureLicenseService> createDeviceFeatureService;

        private readonly IFunctionalChannelServiceFactory functionalChannelServiceFactory;

        private readonly IEntityAddressingScheme addressingScheme;

        private readonly IReleaseEntityService releaseChannelService;

        /// <summary>
        /// Resolved on first use in Delete. Each operation decides through CanExecute whether it
        /// runs for the function being deleted.
        /// </summary>
        private readonly Lazy<IEnumerable<IAdditionalDisconnectConnectionOperation>> additionalDisconnectOperations;

        /// <summary>
        /// Never holds a null Lazy after construction, because the constructor substitutes one that
        /// yields null.
        /// </summary>
        private readonly Lazy<IResolveDataPointviewInvalidityService> resolveDataPointViewInvalidityService;

        /// <summary>
        /// Like the disconnect operations, each entry is filtered through its own CanExecute before
        /// Execute runs.
        /// </summary>
        private readonly Lazy<IEnumerable<IAdditionalFunctionDeletedOperation>> additionalFunctionDeletedOperations;

        private readonly IFeatureDefinitionsService featureDefinitionsService;

        private readonly IChannelMappingService channelMappingService;

        private readonly IDatapointviewService datapointviewService;

        /// <summary>
        /// Stores the dependencies as given. Only two are reshaped: a missing invalidity service
        /// becomes a Lazy yielding null, and the device feature index is reduced to its Functions
        /// entry.
        /// </summary>
        public FunctionService(
            IRepositoryFactory repoFactory,
            IFunctionModelFactory factory,
            ICurrentProjectProvider projectProvider,
            IPropertyValidator propertyValidator,
            ITradeService tradeService,
            ISmartIndexCalculator smartIndexCalculator,
            ITransferObjectFactory transferObjectFactory,
            ILogicalNamePatcher logicalNamePatcher,
            ILocalizationService localizationService,
            IEntityAutoWireChannelService functionAutoWireChannelService,
            IUserService userService,
            IIndex<DeviceFeatureLicenseContextType, Func<IPhysicalDeviceModel, IDeviceFeatureLicenseService>> createDeviceFeatureService,
            IFunctionalChannelServiceFactory functionalChannelServiceFactory,
            IEntityAddressingScheme addressingScheme,
            IReleaseEntityService releaseChannelService,
            Lazy<IEnumerable<IAdditionalDisconnectConnectionOperation>> additionalDisconnectOperations,
            Lazy<IResolveDataPointviewInvalidityService> resolveDataPointViewInvalidityService,
            Lazy<IEnumerable<IAdditionalFunctionDeletedOperation>> additionalFunctionDeletedOperations,
            IFeatureDefinitionsService featureDefinitionsService,
            IChannelMappingService channelMappingService,
            IDatapointviewService datapointviewService)
        {
            this.logicalNamePatcher = logicalNamePatcher;
            this.localizationService = localizationService;
            this.functionAutoWireChannelService = functionAutoWireChannelService;
            this.userService = userService;
            this.functionalChannelServiceFactory = functionalChannelServiceFactory;
            this.addressingScheme = addressingScheme;
            this.releaseChannelService = releaseChannelService;
            this.additionalDisconnectOperations = additionalDisconnectOperations;
            this.additionalFunctionDeletedOperations = additionalFunctionDeletedOperations;
            // The substitute Lazy yields null, so Delete can call Value?.RemoveReferences without
            // first checking whether the service was injected.
            this.resolveDataPointViewInvalidityService =
                resolveDataPointViewInvalidityService ?? new Lazy<IResolveDataPointviewInvalidityService>(() => null);
            // Only the factory registered under Functions (the function quantity licence) is kept. With no
            // index injected, the field stays null.
            this.createDeviceFeatureService = createDeviceFeatureService?[DeviceFeatureLicenseContextType.Functions];
            this.transferObjectFactory = transferObjectFactory;
            this.repositoryFactory = repoFactory;
            this.functionModelFactory = factory;
            this.projectProvider = projectProvider;
            this.propertyNameValidator = propertyValidator;
            this.tradeService = tradeService;
            this.smartIndexCalculator = smartIndexCalculator;
            this.featureDefinitionsService = featureDefinitionsService;
            this.channelMappingService = channelMappingService;
            this.datapointviewService = datapointviewService;
        }

        /// <summary>
        /// Builds a complete function from a package channel definition in the caller's repository
        /// and does not save. createdFunctions, when not null, is handed to the model factory in
        /// place of the project's stored functions; Create passes an empty sequence, so in that
        /// path the factory receives no existing functions.
        /// </summary>
        public IFunctionModel CreateFunctionWithMainDependencies(
            IPackageFunctionChannelModel model,
            IIdObject deviceId,
            IRepository repository,
            IProjectModel projectModel,
            IEnumerable<IFunctionModel> createdFunctions,
            IUserModel[] users,
            string name = null,
            int? iconId = null)
        {
            // The function is stored first, because every following step creates associations or
            // child entities that refer to it.
            var functionModel = this.CreateFunctionModel(model, repository, projectModel, createdFunctions, name, iconId);

            // The steps run in this order: trade, timer channel, device, users, then data point
            // views. Each step only adds to the repository, and a step that finds nothing to link,
            // such as a missing trade or timer channel, is skipped.
            this.AssociateWithTrade(projectModel, model, repository, functionModel);
            this.AssociateWithFunctionTimer(functionModel, deviceId, repository);
            this.AssociateWithDevice(functionModel, deviceId, repository);
            this.AssociateWithUsers(functionModel, users, repository);
            this.CreateDatapointviews(model, functionModel, repository);

            // Only auto-wired functions are bound to a device channel here; functions with any
            // other assignment type get no channel in this method.
            if (DataAssignmentType.AutoWired.Equals(functionModel.AssignmentType))
            {
                IAutoWireResult autoWireChannelResult = this.functionAutoWireChannelService.AutowireWithChannel(functionModel.ChannelTypeUrn, functionModel, deviceId, repository);
                // A null or failed auto-wire result leaves the function without a channel, without
                // name sync and without a channel mapping, but the function is still returned.
                if (autoWireChannelResult != null && autoWireChannelResult.Success)
                {
                    this.functionAutoWireChannelService.SyncEntityName(functionModel, autoWireChannelResult.Channel, repository);
                    // Passes checkConnection false, so a mapping is created whenever the feature
                    // check succeeds, even if the function already has one.
                    this.CreateChannelMappingIfFeaturesMatch(functionModel, autoWireChannelResult.Channel, deviceId, repository);
                }
            }

            return functionModel;
        }

        /// <summary>
        /// With ignoreFunctionalChannels set, channel release and data point view reference removal
        /// are skipped. The extra operations, the user and mapping cleanup and the entity delete
        /// still run.
        /// </summary>
        public void Delete(IFunctionModel functionModel, IRepository repository, bool ignoreFunctionalChannels = false)
        {
            if (!ignoreFunctionalChannels)
            {
                // Yields the timer channel and the visu-master auto-wired channels that are still
                // enabled. Each one is released before the function entity is deleted at the end,
                // while the associations that locate these channels are still present.
                foreach (var channelModel in this.GetActiveAssociatedChannelsForDeactivation(functionModel, repository))
                {
                    this.releaseChannelService.ReleaseChannel(channelModel, repository);
                }

                this.resolveDataPointViewInvalidityService.Value?.RemoveReferences(functionModel, repository);
            }

            // When no operations were injected, the field is null and the ?? falls back to an
            // empty array. Where is lazy, so CanExecute for each operation is evaluated just
            // before that operation executes. Both calls receive null as their second argument.
            var additionalDisconnectConnectionOperations = this.additionalDisconnectOperations?.Value.Where(op => op.CanExecute(functionModel, null, repository)) ??
                                                           [];
            foreach (var op in additionalDisconnectConnectionOperations)
            {
                op.Execute(functionModel, null, repository);
            }

            // Runs after the disconnect operations and before the user and mapping cleanup, using
            // the same filter-then-execute pattern.
            var additionalFunctionDeletedOperations = this.additionalFunctionDeletedOperations?.Value.Where(op => op.CanExecute(functionModel, repository)) ?? [];
            foreach (var op in additionalFunctionDeletedOperations)
            {
                op.Execute(functionModel, repository);
            }

            // Profile associations are checked per user inside this call. The channel mapping is
            // removed next, and the function entity itself is deleted last.
            this.DeleteAssociationToUsers(functionModel, repository);
            this.DeleteChannelMapping(functionModel, repository);
            repository?.Delete(functionModel);
        }

        /// <summary>
        /// Clears Enabled and Visible on the channel in memory. Each device data point of the
        /// channel gets the same change and is also passed to repository.Update.
        /// </summary>
        public void DisableChannel(IChannelModel enabledChannel, IRepository repository)
        {
            DisableChannel(enabledChannel);
            DisableDataPointsOf(enabledChannel, repository);
        }

        /// <summary>
        /// Opens its own repository, runs the full delete, and saves once with the function's
        /// entity name in the change log.
        /// </summary>
        public void Delete(IFunctionModel functionModel)
        {
            using (var repository = this.repositoryFactory?.CreateRepository())
            {
                this.Delete(functionModel, repository);
                repository?.SaveChanges("ChangeLogDeleteFunction", new LocalizationElement(functionModel.EntityName, false));
            }
        }

        /// <summary>
        /// Reads the project's functions, which are its ChannelViews children, through a
        /// short-lived repository.
        /// </summary>
        public IObservableCollection<IFunctionModel> GetFunctions(IProjectModel projectModel)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                return repository.GetChildCollection<IFunctionModel>(projectModel, QualifiedName.ChannelViews);
            }
        }

        /// <summary>
        /// Uses the project currently opened through the project provider.
        /// </summary>
        public IObservableCollection<IFunctionModel> GetFunctions()
        {
            var projectModel = this.projectProvider.GetCurrentOpenedProject();
            return this.GetFunctions(projectModel);
        }

        public IObservableCollection<ILocationModel> GetAssociatedLocations(IFunctionModel model)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                return repository.GetAssociatedEntities<ILocationModel>(model, QualifiedName.LocationsAndChannelViewsAssociation);
            }
        }

        /// <summary>
        /// For an auto-wired function the name is first synced from its channel, so the stored
        /// update carries the channel-derived name.
        /// </summary>
        public void Update(IFunctionModel model, IRepository repository)
        {
            if (DataAssignmentType.AutoWired.Equals(model.AssignmentType))
            {
                this.SyncFunctionNameToChannelName(model, repository);
            }

            repository.Update(model);
        }

        /// <summary>
        /// Opens its own repository, runs the update above, and saves once under the
        /// updated-function change-log key.
        /// </summary>
        public void Update(IFunctionModel model)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                this.Update(model, repository);
                repository.SaveChanges("ChangeLogUpdatedFunction", new LocalizationElement(model.EntityName, false));
            }
        }

        /// <summary>
        /// Takes the first channel associated under ChannelViewsToChannels. A null collection or an
        /// empty association leaves the function name unchanged.
        /// </summary>
        public void SyncFunctionNameToChannelName(IFunctionModel function, IRepository repository)
        {
            var channel = repository.GetAssociatedEntities<IChannelModel>(function, QualifiedName.ChannelViewsToChannels)?.FirstOrDefault();
            if (channel != null)
            {
                this.functionAutoWireChannelService.SyncEntityName(function, channel, repository);
            }
        }

        /// <summary>
        /// The null check runs after the repository is opened. A null data point logs an error and
        /// returns without changing or saving anything.
        /// </summary>
        public void ChangeAssociatedDataPoint(IDatapointviewModel datapointviewModel, IDataPointModel dataPointToAssociate, string functionDataPointName)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                if (dataPointToAssociate == null)
                {
                    Log.Error("dataPoint to associate was null. Skipping assignment due to missing dataPoint.");
                    return;
                }

                this.ChangeAssociatedDataPointWithoutSaving(datapointviewModel, dataPointToAssociate, repository);
                repository.SaveChanges("ChangeLogUpdatedFunctionDataPoint", new LocalizationElement(functionDataPointName, false), new LocalizationElement(dataPointToAssociate.EntityName, false));
            }
        }

        /// <summary>
        /// Delegates the re-association, then resets the timer of the function that owns the view.
        /// ResetFunctionTimer only resets a timer that has configurations or scene data points.
        /// </summary>
        public void ChangeAssociatedDataPointWithoutSaving(IDatapointviewModel datapointviewModel, IDataPointModel dataPointToAssociate, IRepository repository)
        {
            this.datapointviewService.ChangeAssociatedDataPointWithoutSaving(datapointviewModel, dataPointToAssociate, repository);
            this.ResetFunctionTimer(repository, datapointviewModel);
        }

        /// <summary>
        /// Returns false for a null device. Otherwise it returns true only when no slot is full and
        /// current plus requested stays within the absolute maximum. Example: 8 used of 10 with 3
        /// requested gives 8 + 3 = 11 &gt; 10, so false; with 2 requested it gives 10 &lt;= 10, so
        /// true. With the default of 0 requested, the result is true exactly when current is below
        /// max.
        /// </summary>
        public bool CanAddFunctions(IPhysicalDeviceModel device, int requestedAmountOfFunctions = 0)
        {
            if (device != null)
            {
                IDeviceFeatureLicenseService deviceFeatureLicenseService = this.createDeviceFeatureService(device);
                var currentAmountOfFunctions = deviceFeatureLicenseService.CurrentCount;
                var maxAmountOfFunctionSlots = deviceFeatureLicenseService.AbsoluteMax;

                // This check catches cases the sum alone would miss. Example: 10 used of 10 with
                // -1 requested gives 9 <= 10, yet the method still returns false here.
                if (AllFunctionSlotsInUse(currentAmountOfFunctions, maxAmountOfFunctionSlots))
                {
                    return false;
                }

                return RequestedFunctionsWillFit(currentAmountOfFunctions, maxAmountOfFunctionSlots, requestedAmountOfFunctions);
            }

            return false;
        }

        /// <summary>
        /// The aggregated collection lists device, KNX and internal associations in that order, so
        /// a device data point is picked first when more than one association exists.
        /// </summary>
        public IDataPointModel GetAssociatedDataPoint(IDatapointviewModel datapointviewModel)
        {
            var dataPointModelCollection = this.GetAssociatedDataPointModelCollection(datapointviewModel);
            return dataPointModelCollection.FirstOrDefault();
        }

        /// <summary>
        /// Returns the function that is the parent of the data point view.
        /// </summary>
        public IFunctionModel GetHostingFunction(IDatapointviewModel datapointviewModel)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                return repository.GetParent<IFunctionModel>(datapointviewModel, 1);
            }
        }

        /// <summary>
        /// Merges the data points linked to the view under the three data point associations into
        /// one collection. Without a host, the result is a snapshot taken at call time. With a
        /// host, a synchronizer per source collection is stored in the host's weak listener
        /// collection, so later changes in each source are mirrored into the merged collection.
        /// </summary>
        public IObservableCollection<IDataPointModel> GetAssociatedDataPointModelCollection(IDatapointviewModel datapointviewModel, IWeakEventListenerHost host = null)
        {
            var aggregatedCollection = new SelsatiaObservableCollection<IDataPointModel>();
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                // This order fixes the order of the merged result.
                var associations = new[]
                                       {
                                           QualifiedName.DeviceDataPointsAndDataPointViewsAssociation,
                                           QualifiedName.KnxDataPointsAndDataPointViewsAssociation,
                                           QualifiedName.InternalDataPointsAndDataPointViewsAssociation
                                       };

                foreach (var association in associations)
                {
                    var collection = repository.GetAssociatedEntities<IDataPointModel>(datapointviewModel, association);
                    aggregatedCollection.Add(collection);
                    if (host != null)
                    {
                        var synchronizer =
                            new CollectionSynchronizer<IDataPointModel>(collection, aggregatedCollection, new WeakCollectionChangeEventManagerProvider());
                        host.WeakEventListenerCollection.Add(synchronizer);
                    }
                }
            }

            return aggregatedCollection;
        }

        public IPhysicalDeviceModel GetAssociatedDevice(IFunctionModel model)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                return repository.GetAssociatedEntities<IPhysicalDeviceModel>(model, QualifiedName.ChannelViewsToPhysicalDevices).FirstOrDefault();
            }
        }

        /// <summary>
        /// A null view or a null data point returns at once, without opening a repository or
        /// saving.
        /// </summary>
        public void RemoveDatapointAssociation(IDatapointviewModel datapointviewModel, IDataPointModel datapointModel)
        {
            if (datapointModel == null || datapointviewModel == null)
            {
                return;
            }

            using (var repository = this.repositoryFactory.CreateRepository())
            {
                this.RemoveDatapointAssociation(datapointviewModel, datapointModel, repository);
                repository.SaveChanges("ChangeLogUpdatedFunctionDataPoint", new LocalizationElement(datapointviewModel.EntityName, false), new LocalizationElement(datapointModel.EntityName, false));
            }
        }

        /// <summary>
        /// Picks the association name from the data point's runtime type, deletes that one
        /// association, then resets the owning function's timer.
        /// </summary>
        public void RemoveDatapointAssociation(IDatapointviewModel datapointviewModel, IDataPointModel datapointModel, IRepository repository)
        {
            if (datapointModel is IKnxDataPointInfo)
            {
                repository.DeleteAssociation(datapointviewModel, datapointModel, QualifiedName.DeviceDataPointsAndDataPointViewsAssociation);
            }
            else if (datapointModel is IInternalDataPointModel)
            {
                repository.DeleteAssociation(datapointviewModel, datapointModel, QualifiedName.InternalDataPointsAndDataPointViewsAssociation);
            }
            else
            {
                repository.DeleteAssociation(datapointviewModel, datapointModel, QualifiedName.KnxDataPointsAndDataPointViewsAssociation);
            }

            this.ResetFunctionTimer(repository, datapointviewModel);
        }

        /// <summary>
        /// Returns the function's data point views, which are its DatapointViews children.
        /// </summary>
        public IObservableCollection<IDatapointviewModel> GetDatapointviews(IChannelviewModel functionModel)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                return repository.GetChildCollection<IDatapointviewModel>(functionModel, QualifiedName.DatapointViews);
            }
        }

        public IEnumerable<IServiceObject> GetAssociatedDataPointViews(IDataPointModel dataPointModel)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                return repository.GetAssociatedEntities<IDatapointviewModel>(dataPointModel, QualifiedName.DatapointViews);
            }
        }

        public IObservableCollection<IChannelModel> GetAssociatedChannels(IChannelviewModel channelviewModel)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                return repository.GetAssociatedEntities<IChannelModel>(channelviewModel, QualifiedName.ChannelViewsToChannels);
            }
        }

        /// <summary>
        /// Device functions are looked up through the same Functions association as any other
        /// service object.
        /// </summary>
        public IObservableCollection<IFunctionModel> GetDeviceFunctions(IPhysicalDeviceModel physicalDeviceModel)
        {
            return this.GetAssociatedFunctions(physicalDeviceModel);
        }

        public IObservableCollection<IFunctionModel> GetAssociatedFunctions(IServiceObject serviceObject)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                return repository.GetAssociatedEntities<IFunctionModel>(serviceObject, QualifiedName.Functions);
            }
        }

        /// <summary>
        /// Only functions that support a timer take a FunctionTimer channel from the device. If no
        /// free one exists, AssociateWithChannel logs that and the function stays without a timer.
        /// </summary>
        public void AssociateWithFunctionTimer(IFunctionModel function, IIdObject deviceId, IRepository repository)
        {
            if (function.SupportsTimer)
            {
                this.AssociateWithChannel(function, deviceId, repository, QualifiedName.ChannelViewsToFunctionTimerChannels, "de.selsatia.schema.channels.FunctionTimer");
            }
            else
            {
                Log.InfoFormat("Function does not support timer. Therefore it was not associated to FunctionTimer ({0}).", (object)"de.selsatia.schema.channels.FunctionTimer");
            }
        }

        /// <summary>
        /// Picks the free channel with the lowest ObjectId on the device's first sub-device. A
        /// channel counts as free while Enabled is false. The channel is enabled, its data points
        /// are updated, the channel is updated, and then it is associated with the entity. Returns
        /// null when no free channel exists; the caller then has no channel to use.
        /// </summary>
        public IChannelModel AssociateWithChannel<TEntity>(TEntity entity, IIdObject deviceId, IRepository repository, QualifiedName associationName, string channelTypeUrn)
            where TEntity : class, IServiceObject
        {
            var channel = this.GetFirstFreeChannel(deviceId, repository, channelTypeUrn);

            if (channel != null)
            {
                this.EnableChannel(channel, repository);
                repository.Update(channel);
                repository.CreateAssociation(entity, channel, associationName);
            }
            else
            {
                Log.InfoFormat($"No free '{channelTypeUrn}' channels left. Function not associated to '{associationName}'");
            }

            return channel;
        }

        /// <summary>
        /// Sets Enabled and Visible on the channel in memory and passes each device data point to
        /// repository.Update. AssociateWithChannel updates the channel itself afterwards.
        /// </summary>
        public void EnableChannel(IChannelModel freeChannel, IRepository repository)
        {
            EnabledChannel(freeChannel);
            EnableDeviceDataPointOf(freeChannel, repository);
        }

        public ISerializedServiceObject CreateTransferObject(IFunctionModel model)
        {
            return this.transferObjectFactory.Create(model, model.FullName);
        }

        /// <summary>
        /// A null repository yields null instead of a query. Otherwise the first channel associated
        /// as the function timer is returned, or null if none is.
        /// </summary>
        public IChannelModel GetAssociatedFunctionTimer(IFunctionModel functionModel, IRepository repository)
        {
            if (repository == null)
            {
                return null;
            }

            var associatedEntities = repository.GetAssociatedEntities<IChannelModel>(functionModel, QualifiedName.ChannelViewsToFunctionTimerChannels);
            return associatedEntities?.FirstOrDefault();
        }

        /// <summary>
        /// Keeps only channels that are still enabled, so channels already disabled are not
        /// released a second time during Delete.
        /// </summary>
        public IEnumerable<IChannelModel> GetActiveAssociatedChannelsForDeactivation(IFunctionModel functionModel, IRepository repository)
        {
            return this.CollectAllAssociatedForDeactivation(functionModel, repository).Where(channelModelThatIsAssociatedForDeactivation => channelModelThatIsAssociatedForDeactivation.Enabled);
        }

        /// <summary>
        /// The set of existing logical names is passed as a factory, so the project's functions are
        /// read only if the patcher invokes it. The project comes from the provider, not from the
        /// copy.
        /// </summary>
        public void SetUniqueLogicalName(IFunctionModel copy, IGdsObject existingGdsObject, IRepository repo)
        {
            var projectModel = this.projectProvider.GetCurrentOpenedProject();

            this.logicalNamePatcher.PatchName(
                copy,
                existingGdsObject,
                () => new HashSet<string>(
                    this.GetFunctions(repo, projectModel).Select(existingFunctionModelThatIsCheckedForLogicalName => existingFunctionModelThatIsCheckedForLogicalName.LogicalName)));
        }

        /// <summary>
        /// Collects the entity names of all functions of the current project into a set, so the
        /// validator can derive a copy name that does not collide with any of them.
        /// </summary>
        public void SetEntityNameCopy(IFunctionModel functionModel, IRepository repository)
        {
            var projectModel = this.projectProvider.GetCurrentOpenedProject();

            var allEntityNames =
                new HashSet<string>(this.GetFunctions(repository, projectModel).Select(existingFunctionModelThatIsCheckedForEntityName => existingFunctionModelThatIsCheckedForEntityName.EntityName));
            this.propertyNameValidator.SetEntityNameCopy(allEntityNames, functionModel);
        }

        /// <summary>
        /// Replaces every channel association of the function with at most one. With a channel, the
        /// timer is reset and all data point links of the function's views are cleared before
        /// saving under the channel-assignment key. With a null channel, the function ends with no
        /// channel and is saved under the manual-assignment key.
        /// </summary>
        public void UpdateChannelAssignment(IChannelviewModel model, IChannelModel channelModel)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                repository.Update(model);
                this.EnsureOneAssociationChannelview2Channel(repository, model, channelModel);

                if (channelModel != null)
                {
                    this.ResetFunctionTimer(repository, model);
                    this.EnsureNoDatapointviewAssociations(repository, model);

                    // Prefers the localized package channel name and falls back to the channel's
                    // entity name when no package channel model is found.
                    string channelName = this.localizationService.GetPackageChannelModel(channelModel, false)?.Name ?? channelModel.EntityName;
                    repository.SaveChanges("ChangeLogUpdatedFunctionChannelAssignment", new LocalizationElement(model.EntityName, false), new LocalizationElement(channelName, false));
                    return;
                }

                repository.SaveChanges("ChangeLogFunctionChannelAssignmentManual", new LocalizationElement(model.EntityName, false));
            }
        }

        /// <summary>
        /// True when at least one data point view of the function has at least one data point in
        /// any of the three associations. A function without data point views yields false.
        /// </summary>
        public bool IsDatapointAssociated(IChannelviewModel model)
        {
            return this.GetDatapointviews(model).Any(allExistingDatapointviewModelsOfTheGivenFunction => this.GetAssociatedDataPointModelCollection(allExistingDatapointviewModelsOfTheGivenFunction).Any());
        }

        /// <summary>
        /// Checks for an existing association first, so calling this twice for the same user
        /// creates only one link.
        /// </summary>
        public void CreateAssociationToUser(IFunctionModel functionModel, IUserModel user, IRepository repository)
        {
            if (!this.FunctionUserAssociationExists(functionModel, user, repository))
            {
                repository.CreateAssociation(functionModel, user, QualifiedName.UserChannelViewAssociation);
            }
        }

        /// <summary>
        /// Does nothing when the user is not linked. Otherwise the link is removed and the user's
        /// profile association is cleaned up if needed.
        /// </summary>
        public void DeleteAssociationToUser(IFunctionModel functionModel, IUserModel user, IRepository repository)
        {
            if (this.FunctionUserAssociationExists(functionModel, user, repository))
            {
                repository.DeleteAssociation(functionModel, user, QualifiedName.UserChannelViewAssociation);
                this.RemoveProfileAssociationIfNecessary(functionModel, user, repository);
            }
        }

        /// <summary>
        /// ToArray captures the users before DeleteAssociations removes all links at once. The
        /// profile check below still needs that list after the associations are gone.
        /// </summary>
        public void DeleteAssociationToUsers(IFunctionModel functionModel, IRepository repository)
        {
            var associatedUsers = repository?.GetAssociatedEntities<IUserModel>(functionModel, QualifiedName.UserChannelViewAssociation)?.ToArray();

            if (associatedUsers != null && associatedUsers.Any())
            {
                repository.DeleteAssociations(functionModel, QualifiedName.UserChannelViewAssociation);

                // Check for needed Delete Associations to Profile
                foreach (IUserModel userModel in associatedUsers)
                {
                    this.RemoveProfileAssociationIfNecessary(functionModel, userModel, repository);
                }
            }
        }

        public IObservableCollection<IUserModel> GetAssociatedUsers(IFunctionModel functionModel)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                return repository.GetAssociatedEntities<IUserModel>(functionModel, QualifiedName.UserChannelViewAssociation);
            }
        }

        /// <summary>
        /// Searches only the first sub-device of the device. A channel matches when its TypeUrn
        /// equals channelTypeUrn and its Enabled flag equals enabled; the default false returns the
        /// free channels. channelTypeUrn must not be null, because Equals is called on it.
        /// </summary>
        public IEnumerable<IChannelModel> GetChannels(IIdObject deviceId, IRepository repository, string channelTypeUrn, bool enabled = false)
        {
            var physicalDevice = repository.GetById<IPhysicalDeviceModel>(deviceId);
            var subDevice = repository.GetChildCollection<ISubDeviceModel>(physicalDevice, QualifiedName.SubDevices).FirstOrDefault();

            return repository
                .GetChildCollection<IChannelModel>(subDevice, QualifiedName.Channels)
                .Where(potentiallyFreeChannelThatIsCheckedForTypeUrnAndEnabledFlag => channelTypeUrn.Equals(potentiallyFreeChannelThatIsCheckedForTypeUrnAndEnabledFlag?.TypeUrn) && potentiallyFreeChannelThatIsCheckedForTypeUrnAndEnabledFlag.Enabled == enabled);
        }

        /// <summary>
        /// Ordering by ObjectId makes the choice deterministic: the free channel with the lowest
        /// ObjectId is returned, or null when none matches.
        /// </summary>
        public IChannelModel GetFirstFreeChannel(IIdObject deviceId, IRepository repository, string channelTypeUrn)
        {
            return this.GetChannels(deviceId, repository, channelTypeUrn)
                .OrderBy(freeChannelModelThatIsOrderedByObjectId => freeChannelModelThatIsOrderedByObjectId.ObjectId)
                .FirstOrDefault();
        }

        public bool IsSecurityAreaFunction(IFunctionModel function)
        {
            return function.ChannelTypeUrn == AlarmSystemSecurityAreaUrn;
        }

        /// <summary>
        /// A function is access-configurable only when it is user-restricted and is not a
        /// security-area function. Example: a restricted function whose ChannelTypeUrn equals
        /// AlarmSystemSecurityAreaUrn returns false.
        /// </summary>
        public bool IsAccessConfigurable(IFunctionModel function)
        {
            return !this.IsSecurityAreaFunction(function) && function.UserRestricted;
        }

        /// <summary>
        /// Lazily builds one view per distinct package data point Index; the first data point with
        /// a given index wins. Example: indexes 0, 1, 1, 2 yield three views, for 0, 1 and 2. Each
        /// view's id is created under the function's id. Logical names are made unique among the
        /// views built in this pass only.
        /// </summary>
        public IEnumerable<IDatapointviewModel> GetDatapointviews(IPackageFunctionChannelModel model, IFunctionModel functionModel)
        {
            var existingLogicalNames = new HashSet<string>();
            var indexList = new List<int>();
            foreach (IPackageDataPointModel packageDataPointModel in model.DataPoints)
            {
                if (indexList.Contains(packageDataPointModel.Index))
                {
                    continue;
                }

                IDatapointviewModel datapointviewModel =
                    new DatapointviewModel(IdObject.CreateNewId(functionModel.Id.UriString, QualifiedName.DatapointViews))
                        {
                            TypeUrn = packageDataPointModel.TypeUrn,
                            EntityName = packageDataPointModel.Name,
                            LogicalName = this.propertyNameValidator.CreateLogicalName(existingLogicalNames, packageDataPointModel.Name),
                            Index = packageDataPointModel.Index
                        };

                existingLogicalNames.Add(datapointviewModel.LogicalName);
                indexList.Add(packageDataPointModel.Index);
                yield return datapointviewModel;
            }
        }

        /// <summary>
        /// Uses the channel's own trade and falls back to the parent function's trade. An Undefined
        /// trade type yields null, so no trade association is created.
        /// </summary>
        public ITradeModel GetTradeToAssociate(IProjectModel projectModel, IPackageFunctionChannelModel model, IRepository repository)
        {
            string trade = model.Trade ?? model.ParentFunctionModel?.Trade;
            var type = this.tradeService.GetTradeType(trade);

            if (!type.Equals(TypedElementSubTypeEnum.Undefined))
            {
                return this.tradeService.GetTradeModel(repository, projectModel, type);
            }

            return null;
        }

        public void CreateChannelMappingIfFeaturesMatch(IFunctionModel functionModel, IChannelModel deviceChannel, IIdObject deviceId, IRepository repository)
        {
            this.CreateWhenConditionsMatches(functionModel, deviceChannel, deviceId, repository, false);
        }

        /// <summary>
        /// Passes checkConnection true, so a mapping is created only when the function has no
        /// channel mapping yet.
        /// </summary>
        public void CreateChannelMappingIfFeaturesMatchesAndConnnectionDoesNotExist(IFunctionModel functionModel,
                                                                                     IChannelModel deviceChannel,
                                                                                     IIdObject deviceId,
                                                                                     IRepository repository)
        {
            this.CreateWhenConditionsMatches(functionModel, deviceChannel, deviceId, repository, true);
        }

        /// <summary>
        /// Looks up the timer linked to the function under ChannelViewsToFunctionTimerChannels. It
        /// is reset only when it has timer configurations or scene data points, so an empty timer
        /// is left untouched.
        /// </summary>
        public void ResetFunctionTimer(IRepository repository, IChannelviewModel channelviewModel)
        {
            var associatedEntities = repository.GetAssociatedEntities<IFunctionTimerModel>(channelviewModel, QualifiedName.ChannelViewsToFunctionTimerChannels);
            var functionTimer = associatedEntities?.FirstOrDefault();

            if (functionTimer != null && (functionTimer.TimerConfigurations.Any() || functionTimer.SceneDataPoints.Any()))
            {
                this.functionalChannelServiceFactory.Create(repository).ResetFunctionTimer(functionTimer);
            }
        }

        private static void EnabledChannel(IChannelModel channelModel)
        {
            channelModel.Enabled = true;
            channelModel.Visible = true;
        }

        private static void EnableDataPoint(IDataPointModel dataPointModel)
        {
            dataPointModel.Enabled = true;
            dataPointModel.Visible = true;
        }

        private static void EnableDeviceDataPointOf(IChannelModel freeChannel, IRepository repository)
        {
            foreach (var dataPointModel in repository.GetChildCollection<IDataPointModel>(freeChannel, QualifiedName.DeviceDataPoints))
            {
                EnableDataPoint(dataPointModel);
                repository.Update(dataPointModel);
            }
        }

        /// <summary>
        /// Example: 8 current plus 2 requested equals 10, which is not above a maximum of 10, so
        /// the functions fit.
        /// </summary>
        private static bool RequestedFunctionsWillFit(int currentAmountOfFunctions, int maxAmountOfFunctionSlots, int requestedAmountOfFunctions)
        {
            return (currentAmountOfFunctions + requestedAmountOfFunctions) <= maxAmountOfFunctionSlots;
        }

        private static bool AllFunctionSlotsInUse(int currentAmountOfFunctions, int maxAmountOfFunctionSlots)
        {
            return currentAmountOfFunctions >= maxAmountOfFunctionSlots;
        }

        private static void DisableChannel(IChannelModel channelModel)
        {
            channelModel.Enabled = false;
            channelModel.Visible = false;
        }

        private static void DisableDataPointsOf(IChannelModel channel, IRepository repository)
        {
            foreach (var dataPointModel in repository.GetChildCollection<IDataPointModel>(channel, QualifiedName.DeviceDataPoints))
            {
                DisableDataPoint(dataPointModel);
                repository.Update(dataPointModel);
            }
        }

        private static void DisableDataPoint(IDataPointModel dataPoint)
        {
            dataPoint.Enabled = false;
            dataPoint.Visible = false;
        }

        /// <summary>
        /// Walks from the device to its parent project, then to the project's system settings whose
        /// SystemType matches the device, then to the devices under those settings. If any link is
        /// missing, nothing is created. The feature service is then asked whether the device
        /// supports a feature whose TypeUrn equals the function's channel type, given those
        /// devices. Its result is passed to the mapping service.
        /// </summary>
        private void CreateWhenConditionsMatches(IFunctionModel functionModel, IChannelModel deviceChannel, IIdObject deviceId, IRepository repository, bool checkConnection)
        {
            var providedDevice = repository.GetById<IPhysicalDeviceModel>(deviceId);
            if (providedDevice != null)
            {
                var parentProject = repository.GetParent<IProjectModel>(providedDevice);
                if (parentProject != null)
                {
                    var existingSettingsForGivenDevice = repository
                        .GetChildCollection<ISystemSettingsModel>(parentProject, QualifiedName.ProjectSettings)
                        .FirstOrDefault(part => part.SystemType.Equals(providedDevice.SystemType));

                    if (existingSettingsForGivenDevice != null)
                    {
                        var alreadyExistingDevices = repository.GetChildCollection<IPhysicalDeviceModel>(existingSettingsForGivenDevice, QualifiedName.Devices);

                        if (alreadyExistingDevices != null &&
                            this.featureDefinitionsService.TryGetSupportedFeature(featCh => featCh?.TypeUrn?.Equals(functionModel.ChannelTypeUrn) is true,
                                                                                  providedDevice,
                                                                                  out ICrossDeviceFeatureResult supportedNoCrossDevice,
                                                                                  repository,
                                                                                  alreadyExistingDevices.ToArray()))
                        {
                            // Example: with checkConnection false, a mapping is always created
                            // once the feature matches; with checkConnection true, only when
                            // GetChannelMappings returns no mappings for the function.
                            if (!checkConnection || !this.channelMappingService.GetChannelMappings(repository, functionModel).Any())
                            {
                                this.channelMappingService.Create(functionModel, deviceChannel, supportedNoCrossDevice, repository);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lazily yields the timer channel first, if one exists. For auto-wired functions it then
        /// yields each associated channel that IsAutowiredChannel accepts; a null association
        /// collection yields none.
        /// </summary>
        private IEnumerable<IChannelModel> CollectAllAssociatedForDeactivation(IFunctionModel functionModel, IRepository repository)
        {
            var funcTimer = this.GetAssociatedFunctionTimer(functionModel, repository);
            if (funcTimer != null)
            {
                yield return funcTimer;
            }

            if (DataAssignmentType.AutoWired.Equals(functionModel.AssignmentType))
            {
                foreach (IChannelModel channelModel in repository.GetAssociatedEntities<IChannelModel>(functionModel, QualifiedName.ChannelViewsToChannels)?.OfType<IChannelModel>() ??
                                                       Array.Empty<IChannelModel>())
                {
                    if (this.IsAutowiredChannel(functionModel, channelModel, repository))
                    {
                        yield return channelModel;
                    }
                }
            }
        }

        /// <summary>
        /// Accepts the channel only when its TypeUrn equals the function's channel type and its
        /// first parent is a sub-device marked as visu master. GetParents must return at least one
        /// parent, because First throws on an empty sequence.
        /// </summary>
        private bool IsAutowiredChannel(IFunctionModel functionModel, IChannelModel channelModel, IRepository repository)
        {
            if (functionModel.ChannelTypeUrn.Equals(channelModel.TypeUrn))
            {
                if (repository.GetParents(channelModel).First() is ISubDeviceModel deviceModel)
                {
                    return deviceModel.IsVisuMaster;
                }
            }

            return false;
        }

        private bool FunctionUserAssociationExists(IFunctionModel functionModel, IUserModel userModel, IRepository repository)
        {
            // A function not yet stored has no association collection (null): it has no users yet.
            return repository.GetAssociatedEntities<IUserModel>(functionModel, QualifiedName.UserChannelViewAssociation)
                ?.Any(userThatIsAssociatedWithTheGivenFunctionModel => userThatIsAssociatedWithTheGivenFunctionModel.Id.Equals(userModel.Id)) == true;
        }

        /// <summary>
        /// Enumerates the lazy view sequence once and stores each view as it is produced.
        /// </summary>
        private void CreateDatapointviews(IPackageFunctionChannelModel model, IFunctionModel functionModel, IRepository repository)
        {
            foreach (var datapointviewModel in this.GetDatapointviews(model, functionModel))
            {
                repository.Create(datapointviewModel);
            }
        }

        /// <summary>
        /// The smart index is computed before the model is stored, so the repository receives the
        /// function with its index already set.
        /// </summary>
        private IFunctionModel CreateFunctionModel(IPackageFunctionChannelModel model, IRepository repository, IProjectModel projectModel, IEnumerable<IFunctionModel> createdFunctions, string name = null, int? iconId = null)
        {
            var funcColl = createdFunctions ?? this.GetFunctions(repository, projectModel);
            var functionModel = this.functionModelFactory.Create(projectModel, model, funcColl, name, iconId);
            functionModel.SmartIndex = this.smartIndexCalculator.Execute(functionModel, (ISmartIndex)null, null);
            repository.Create(functionModel);
            return functionModel;
        }

        /// <summary>
        /// Without a defined trade, the function stays unassociated with any trade.
        /// </summary>
        private void AssociateWithTrade(IProjectModel projectModel, IPackageFunctionChannelModel model, IRepository repository, IFunctionModel functionModel)
        {
            var trade = this.GetTradeToAssociate(projectModel, model, repository);

            if (trade != null)
            {
                repository.CreateAssociation(functionModel, trade, QualifiedName.TradesAndChannelViewsAssociation);
            }
        }

        /// <summary>
        /// Looks the device up by id and links the function to it under
        /// ChannelViewsToPhysicalDevices.
        /// </summary>
        private void AssociateWithDevice(IFunctionModel function, IIdObject deviceId, IRepository repository)
        {
            var device = repository.GetById<IPhysicalDeviceModel>(deviceId);
            repository.CreateAssociation(function, device, QualifiedName.ChannelViewsToPhysicalDevices);
        }

        /// <summary>
        /// Creates a function of the device library in a location, between the given neighbours,
        /// with access for the users that have visualization access. A repository created here is saved as one change;
        /// a caller's repository is left for the caller to save.
        /// </summary>
        public IFunctionModel Create(IPackageFunctionChannelModel model, ILocationModel locationModel, IIdObject deviceId, ISmartIndex predecessor, ISmartIndex successor, IRepository repository = null)
        {
            // Only a repository opened here is saved at the end; when the caller supplied one,
            // saving is left to the caller.
            using (var repo = this.repositoryFactory.CreateRepository(repository))
            {
                // Only users for whom visualization access is configurable are linked to the new
                // function.
                var users = this.userService.Users.Where(this.userService.IsVisuAccessConfigurable).ToArray();
                // An empty sequence, not null, is passed as createdFunctions, so the model factory
                // does not receive the project's stored functions.
                var functionModel = this.CreateFunctionWithMainDependencies(model, deviceId, repo, this.projectProvider.GetCurrentOpenedProject(), Enumerable.Empty<IFunctionModel>(), users);
                this.AssociateWithLocation(locationModel, repo, functionModel, predecessor, successor);
                if (repository == null)
                {
                    repo.SaveChanges("ChangeLogCreateFunction", new LocalizationElement(functionModel.EntityName, false));
                }

                return functionModel;
            }
        }

        /// <summary>
        /// The location association is positioned between the given predecessor and successor smart
        /// indexes.
        /// </summary>
        private void AssociateWithLocation(ILocationModel locationModel, IRepository repository, IFunctionModel functionModel, ISmartIndex predecessor, ISmartIndex successor)
        {
            repository.CreateAssociation(locationModel, functionModel, QualifiedName.LocationsAndChannelViewsAssociation, predecessor, successor);
        }

        /// <summary>
        /// Resolves the function view that is the parent of the data point view. A view without
        /// such a parent leaves every timer untouched.
        /// </summary>
        private void ResetFunctionTimer(IRepository repository, IDatapointviewModel datapointviewModel)
        {
            var functionChannelView = repository.GetParent<IChannelviewModel>(datapointviewModel);
            if (functionChannelView != null)
            {
                this.ResetFunctionTimer(repository, functionChannelView);
            }
        }

        /// <summary>
        /// A null children result becomes an empty array, so callers can enumerate the result
        /// without a null check.
        /// </summary>
        private IEnumerable<IFunctionModel> GetFunctions(IRepository repo, IProjectModel projectModel)
        {
            return repo.GetChildren<IFunctionModel>(projectModel, QualifiedName.ChannelViews) ?? [];
        }

        /// <summary>
        /// Removes every existing channel association, then adds the given one. Example: a function
        /// linked to channels A and B and given C ends up linked to C alone; given null, it ends up
        /// with no channel.
        /// </summary>
        private void EnsureOneAssociationChannelview2Channel(IRepository repository, IChannelviewModel model, IChannelModel channelModel)
        {
            repository.GetAssociatedEntities<IChannelModel>(model, QualifiedName.ChannelViewsToChannels)
                .ForEach(channel => { repository.DeleteAssociation(model, channel, QualifiedName.ChannelViewsToChannels); });

            if (channelModel != null)
            {
                repository.CreateAssociation(model, channelModel, QualifiedName.ChannelViewsToChannels);
            }
        }

        /// <summary>
        /// For each data point view of the function, deletes the DatapointViews association to each
        /// of the data points currently linked to it.
        /// </summary>
        private void EnsureNoDatapointviewAssociations(IRepository repository, IChannelviewModel channelviewModel)
        {
            this.GetDatapointviews(channelviewModel)
                .ForEach(datapointviewModel => { this.GetAssociatedDataPointModelCollection(datapointviewModel).ForEach(datapointModel => { repository.DeleteAssociation(datapointModel, datapointviewModel, QualifiedName.DatapointViews); }); });
        }

        /// <summary>
        /// Deletes the first channel mapping associated with the function, if there is one, through
        /// the mapping service.
        /// </summary>
        private void DeleteChannelMapping(IFunctionModel functionModel, IRepository repository)
        {
            var existingChannelMapping = repository.GetAssociatedEntities<IChannelMappingModel>(functionModel, QualifiedName.ChannelMapping2ChannelViewAssociation)
                .FirstOrDefault();
            if (existingChannelMapping != null)
            {
                this.channelMappingService.Delete(existingChannelMapping, repository);
            }
        }
    }
}
