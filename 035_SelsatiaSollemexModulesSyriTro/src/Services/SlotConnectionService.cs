/*
 * Manages the slots of a slot host. It lists the host's slots and their channels, and it reads and
 * writes the selected operation id, which is stored as a string parameter in one of the host's
 * parameter sets. It attaches and detaches consumers (channel views and channel mappings) to the
 * channel that belongs to a selected operation id, and it creates, deletes and renames sensor
 * visualizations for that channel. Each public method that changes data works inside a repository
 * that the factory builds around an optional caller repository. It saves with a change-log key
 * only when the caller passed none, so nested calls share one unit of work and the outermost
 * caller commits. Changing a selection runs in this order: delete stale visualizations, evaluate
 * activation, deactivate slots, activate slots, then update the host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using log4net;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.AssociationModels;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Collections;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.ViewModels;
using Selsatia.Sollemex.Modules.Visualization.Contracts;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;


namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
    /// <summary>
    /// Every generic method requires the host to be a slot host, a parameter-sets host and a
    /// service object, because selection values live in the host's parameter sets while channels
    /// are found through the repository.
    /// </summary>
    public class SlotConnectionService : ISlotConnectionService
    {
        /// <summary>
        /// Wraps the local repository for CreateVisualization. All lookups and the final save in
        /// that method go through the wrapper instead of the plain repository.
        /// </summary>
        private readonly Func<IRepository, IRepositoryWithNewItems> createRepositoryWithNewItems;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IDualTecConnectionService dualTecConnectionService;
        private readonly ISelsatiaObservableCollectionFactory observableCollectionFactory;
        private readonly ISlotActivationEvaluator slotActivationEvaluator;
        private readonly IDualTecInformationService dualTecInformationService;
        private readonly ISensorVisualizationService sensorVisualizationService;
        private readonly IFunctionService functionService;
        private readonly IDatapointviewService datapointviewService;
        private readonly ISensorGroupingService sensorGroupingService;
        private readonly IParameterAttributeDependencyEvaluator parameterAttributeDependencyEvaluator;
        private readonly IDualTecInformationParameterInvestigator dualTecInformationParameterInvestigator;
        private readonly IFeatureDefinitionsService featureDefinitionsService;
        private readonly ISyriTroSlotChannelProvider syriTroSlotChannelProvider;
        /// <summary>
        /// Builds an observer over an association collection together with a predicate that is
        /// re-evaluated on collection changes. CreateConnectionObserver uses it to track whether a
        /// consumer is attached to a sensor or actuator channel.
        /// </summary>
        private readonly Func<IObservableCollection<IServiceObject>, Func<IObservableCollection<IServiceObject>, System.Collections.Specialized.NotifyCollectionChangedEventArgs, bool>, IAssociationObserver<bool>> associationObserverCreator;
        /// <summary>
        /// Turns a channel into a display-name provider. Only the display name is used, as the
        /// consumer name in change-log entries for channel mappings.
        /// </summary>
        private readonly Func<IChannelModel, IDisplayNameAndIconProvider> displayNameAndIconProviderCreator;
        /// <summary>
        /// Failures in this class are reported through debug or error log messages instead of
        /// exceptions, so callers usually get null, an empty result or no effect.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Only stores the injected collaborators. No work or validation happens at construction.
        /// </summary>
        public SlotConnectionService(
            IRepositoryFactory repositoryFactory,
            IDualTecConnectionService dualTecConnectionService,
            ISelsatiaObservableCollectionFactory observableCollectionFactory,
            ISlotActivationEvaluator slotActivationEvaluator,
            IDualTecInformationService dualTecInformationService,
            ISensorVisualizationService sensorVisualizationService,
            IFunctionService functionService,
            ISensorGroupingService sensorGroupingService,
            Func<IRepository, IRepositoryWithNewItems> createRepositoryWithNewItems,
            IDatapointviewService datapointviewService,
            IParameterAttributeDependencyEvaluator parameterAttributeDependencyEvaluator,
            IDualTecInformationParameterInvestigator dualTecInformationParameterInvestigator,
            IFeatureDefinitionsService featureDefinitionsService,
            ISyriTroSlotChannelProvider syriTroSlotChannelProvider,
            Func<IObservableCollection<IServiceObject>, Func<IObservableCollection<IServiceObject>, System.Collections.Specialized.NotifyCollectionChangedEventArgs, bool>, IAssociationObserver<bool>> associationObserverCreator,
            Func<IChannelModel, IDisplayNameAndIconProvider> displayNameAndIconProviderCreator)
        {
            this.repositoryFactory = repositoryFactory;
            this.dualTecConnectionService = dualTecConnectionService;
            this.observableCollectionFactory = observableCollectionFactory;
            this.slotActivationEvaluator = slotActivationEvaluator;
            this.dualTecInformationService = dualTecInformationService;
            this.sensorVisualizationService = sensorVisualizationService;
            this.functionService = functionService;
            this.sensorGroupingService = sensorGroupingService;
            this.createRepositoryWithNewItems = createRepositoryWithNewItems;
            this.datapointviewService = datapointviewService;
            this.parameterAttributeDependencyEvaluator = parameterAttributeDependencyEvaluator;
            this.dualTecInformationParameterInvestigator = dualTecInformationParameterInvestigator;
            this.featureDefinitionsService = featureDefinitionsService;
            this.syriTroSlotChannelProvider = syriTroSlotChannelProvider;
            this.associationObserverCreator = associationObserverCreator;
            this.displayNameAndIconProviderCreator = displayNameAndIconProviderCreator;
        }

        /// <summary>
        /// Returns the single slots first, then the merged slots. For example, two slots and one
        /// merged slot give three items with the merged one last. Both lists are copied with
        /// ToArray, so the result is a snapshot of the definitions.
        /// </summary>
        public IEnumerable<ISlotModelBase> GetSlotsFromHost<TSlotHost>(TSlotHost slotHostModel)
            where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            var slots = slotHostModel.SlotDefinitions?.Slots?.ToArray();
            // No slot list (or no slot definitions at all) means the host has no slots, even if
            // merged slots are defined.
            if (slots == null)
            {
                return Array.Empty<ISlotModelBase>();
            }

            var mergedSlots = slotHostModel.SlotDefinitions?.MergedSlots?.ToArray();
            // A missing merged list is not an error. The plain slot array is returned as is.
            if (mergedSlots == null)
            {
                return slots;
            }

            return slots.Cast<ISlotModelBase>().Concat(mergedSlots);
        }

        /// <summary>
        /// Collects the channels offered by a slot together with those of the slots it is related
        /// to, as reported by the activation evaluator. The result is empty when the evaluator
        /// returns null or when the slot is neither a single nor a merged slot.
        /// </summary>
        public IEnumerable<ISlotChannelModel> GetChannelsForSlot<TSlotHost>(TSlotHost slotHostModel, ISlotModelBase slotModel)
            where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            var relatedSlots = slotActivationEvaluator.GetRelatedSlots(slotHostModel, slotModel)?.ToArray();
            if (relatedSlots != null)
            {
                var singleSlots = relatedSlots.OfType<ISlotModel>().ToArray();
                var mergedSlots = relatedSlots.OfType<IMergedSlotModel>().ToArray();

                var singleSlot = slotModel as ISlotModel;
                // For a single slot, only related merged slots contribute. Related single slots
                // are ignored. Example: slot A with channels {c1,c2} related to merged M with
                // {c2,c3} yields c1,c2,c3, with Distinct removing the repeated c2.
                if (singleSlot != null)
                {
                    return singleSlot.SlotChannels
                        .Concat(mergedSlots.SelectMany(merged => merged.SlotChannels))
                        .Distinct();
                }

                var mergedSlot = slotModel as IMergedSlotModel;
                // For a merged slot, only the first related single slot that is one of its
                // contained slots adds channels. Related merged slots are ignored.
                if (mergedSlot != null)
                {
                    var relatedSingleIds = mergedSlot.ContainedSlots.Select(contained => contained.Id).ToArray();
                    var relatedSingleSlot = singleSlots.FirstOrDefault(single => relatedSingleIds.Contains(single.Id));
                    // When none of the related single slots is contained in this merged slot, the
                    // merged slot's own channels are returned without Distinct.
                    if (relatedSingleSlot == null)
                    {
                        return mergedSlot.SlotChannels;
                    }

                    return mergedSlot.SlotChannels.Concat(relatedSingleSlot.SlotChannels).Distinct();
                }
            }

            return Array.Empty<ISlotChannelModel>();
        }

        /// <summary>
        /// The selected operation id is the current value of the slot's selection parameter. It is
        /// null when the host defines no parameter-set name, or when the entry is missing or is not
        /// a string parameter.
        /// </summary>
        public string GetSelectedOperationId<TSlotHost>(TSlotHost slotHostModel, ISlotModelBase slotModel)
            where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            return GetSlotSelectionParameter(slotHostModel, slotModel)?.Value;
        }

        /// <summary>
        /// SetSelectedOperationId does the real work: it deletes stale visualizations, re-evaluates
        /// slot activation and writes the selection parameters. This wrapper only adds the
        /// repository scope and the change-log entry.
        /// </summary>
        public void UpdateSelectedOperationId<TSlotHost>(TSlotHost slotHostModel, ISlotModelBase slotModel, string currentSlotDisplayName, string selectedOperationId, string selectedOperationName, IRepository repository = null)
            where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            using (var localRepository = repositoryFactory.CreateRepository(repository))
            {
                SetSelectedOperationId(slotHostModel, slotModel, localRepository, selectedOperationId);
                // When the caller supplied a repository, the caller owns the save. Saving here
                // would commit a half-finished larger change.
                if (repository == null)
                {
                    localRepository.SaveChanges("ChangeLogModifiedSlotOperationId", new[]
                    {
                        new LocalizationElement(currentSlotDisplayName, false),
                        new LocalizationElement(selectedOperationName, false)
                    });
                }
            }
        }

        /// <summary>
        /// Clears a slot's selection. First every consumer attached to the currently selected
        /// channel is detached, then the selection is set to null through the normal activation
        /// path.
        /// </summary>
        public void ResetSlotConfiguration<TSlotHost>(TSlotHost slotHostModel, ISlotModelBase slotModel, string currentSlotDisplayName, IRepository repository = null)
            where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            using (var localRepository = repositoryFactory.CreateRepository(repository))
            {
                // The id must be read before SetSelectedOperationId clears it. Afterwards the
                // parameter would be empty and the old channel's consumers could no longer be
                // found.
                var selectedOperationId = GetSelectedOperationId(slotHostModel, slotModel);
                DisconnectConsumers(localRepository, slotHostModel, new[] { selectedOperationId });
                SetSelectedOperationId(slotHostModel, slotModel, localRepository, null);
                if (repository == null)
                {
                    localRepository.SaveChanges("ChangeLogClearedSlotOperationId", new[]
                    {
                        new LocalizationElement(currentSlotDisplayName, false)
                    });
                }
            }
        }

        /// <summary>
        /// Lists consumers that may be attached to the channel of the given operation id, and
        /// passes out the ignore predicate supplied by the connection service. On any failure it
        /// returns null and an ignore predicate that ignores every channel.
        /// </summary>
        public IObservableCollection<ISlotConnectableChannel> GetConnectableConsumer<TSlotHost>(TSlotHost slotHostModel, string selectedOperationId, out Predicate<ISlotConnectableChannel> ignore, IRepository repository = null, bool ensureChannelIsActive = true)
            where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            using (var localRepository = repositoryFactory.CreateRepository(repository))
            {
                var selectedChannel = GetChannelOfSelectedId(slotHostModel, selectedOperationId, localRepository);
                // A missing channel always fails. A disabled channel fails only when
                // ensureChannelIsActive is true, which is the default.
                if (selectedChannel != null && (selectedChannel.Enabled || !ensureChannelIsActive))
                {
                    var connectableConsumers = dualTecConnectionService.GetConnectableConsumers(selectedChannel, selectedOperationId, localRepository, out ignore);
                    if (connectableConsumers != null)
                    {
                        // Non-actuator channels get the service's list unchanged. Only actuator
                        // channels are narrowed to the consumers their slot channel supports.
                        if (!dualTecInformationService.IsActuator(selectedChannel))
                        {
                            return connectableConsumers;
                        }

                        // The slot channel is searched across the slots that FindSlots returns for
                        // a null predicate, matching on the operation id. If none matches, null is
                        // returned while the service's ignore predicate is kept.
                        var selectedSlotChannel = slotHostModel.SlotDefinitions.FindSlots((Predicate<ISlotModelBase>)null)
                            .SelectMany(slot => slot.SlotChannels)
                            .FirstOrDefault(slotChannel => slotChannel.Id.Equals(selectedOperationId));

                        return selectedSlotChannel != null
                            ? FilterConnectableConsumer(connectableConsumers, selectedSlotChannel)
                            : null;
                    }
                }

                // Reached when the channel is missing or inactive, and also when the connection
                // service returned no list. In every one of these cases any ignore value set above
                // is overwritten.
                Log.Debug("Could not find active channel with id '" + selectedOperationId + "'.");
                ignore = ch => true;
                return null;
            }
        }

        /// <summary>
        /// Attaches a consumer to the channel of the operation id. The attach is refused, with only
        /// a debug message, unless the channel exists, is enabled and the connection service allows
        /// the pair.
        /// </summary>
        public void ConnectConsumer<TSlotHost>(TSlotHost slotHostModel, string selectedOperationId, ISlotConnectableChannel consumer, IRepository repository = null)
            where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            using (var localRepository = repositoryFactory.CreateRepository(repository))
            {
                var selectedChannel = GetChannelOfSelectedId(slotHostModel, selectedOperationId, repository);
                if (selectedChannel == null
                    || !selectedChannel.Enabled
                    || !dualTecConnectionService.CanConnect(consumer, selectedChannel, localRepository))
                {
                    Log.Debug("Could not find active channel with id '" + selectedOperationId + "'.\nCheck if the channel must be disconnected first.");
                    return;
                }

                // The connection is made before the slot-specific set-up, so the later datapoint
                // association and parameter changes apply to a consumer that is already attached.
                dualTecConnectionService.Connect(consumer, selectedChannel, localRepository);
                // Stays empty when no slot set-up is done. For example, a sensor channel with a
                // channel-view consumer still saves a change-log entry with an empty consumer
                // name.
                var consumerName = string.Empty;

                // && binds tighter than ||. Actuator channels always get the set-up, while sensor
                // channels get it only for channel-mapping consumers.
                if (dualTecInformationService.IsActuator(selectedChannel)
                    || dualTecInformationService.IsSensor(selectedChannel) && consumer is IChannelMappingModel)
                {
                    var slot = GetSlotFromChannelId(slotHostModel, selectedOperationId);
                    var slotChannel = slot?.SlotChannels.FirstOrDefault(ch => ch.Id.Equals(selectedOperationId));
                    if (slotChannel != null)
                    {
                        // The create function is chosen from the slot channel's definitions to
                        // match the consumer. For channel mappings it is always null, because only
                        // channel views yield candidates.
                        var createFunction = GetSlotCreateFunctionModel(slotChannel, consumer);
                        consumerName = consumer.EntityName;

                        var channelview = consumer as IChannelviewModel;
                        if (channelview != null)
                        {
                            datapointviewService.ChangeAssignmentTypeAndAssociateDatapoints(channelview, selectedChannel, createFunction, localRepository);
                        }
                        else
                        {
                            var channelMapping = consumer as IChannelMappingModel;
                            if (channelMapping != null)
                            {
                                IPhysicalDeviceModel providingDevice;
                                IChannelModel providingChannel;
                                ICrossDeviceFeatureResult featureResult;
                                // A mapping's datapoints are associated only when the providing
                                // device and channel are found and the device supports a feature
                                // whose name equals the providing channel's logical name.
                                if (TryGetSensorFeatureInformation(localRepository, channelMapping, out providingDevice, out providingChannel)
                                    && featureDefinitionsService.TryGetSupportedFeature(
                                        featuredChannel => featuredChannel.Name.Equals(providingChannel.LogicalName),
                                        providingDevice,
                                        out featureResult,
                                        localRepository))
                                {
                                    datapointviewService.AssociateDatapoints(channelMapping, providingChannel, null, featureResult, localRepository);
                                }

                                consumerName = displayNameAndIconProviderCreator(providingChannel).DisplayName;
                            }
                        }

                        // Copies the create function's channel parameters onto the selected
                        // channel after the association is done. With a null create function
                        // nothing changes.
                        SetChannelParameter(selectedChannel, createFunction, localRepository);
                    }
                }

                if (repository == null)
                {
                    localRepository.SaveChanges("ChangeLogConnectedChannelToChannelview", new[]
                    {
                        new LocalizationElement(consumerName, false),
                        new LocalizationElement(selectedChannel.EntityName, false)
                    });
                }
            }
        }

        /// <summary>
        /// Detaches one consumer. Unlike ConnectConsumer, it does not require the channel to be
        /// enabled, so consumers can still be removed from a disabled channel.
        /// </summary>
        public void DisconnectConsumer<TSlotHost>(TSlotHost slotHostModel, string selectedOperationId, ISlotConnectableChannel consumer, IRepository repository = null)
            where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            using (var localRepository = repositoryFactory.CreateRepository(repository))
            {
                var selectedChannel = GetChannelOfSelectedId(slotHostModel, selectedOperationId, localRepository);
                if (selectedChannel == null)
                {
                    Log.Debug("Could not find active channel with id '" + selectedOperationId + "'.");
                    return;
                }

                DisconnectConsumer(consumer, selectedChannel, localRepository);

                // For a channel mapping whose providing channel can be resolved, the change log
                // names the providing channel's display name instead of the mapping's own entity
                // name.
                var consumerName = consumer.EntityName;
                var channelMapping = consumer as IChannelMappingModel;
                IPhysicalDeviceModel providingDevice;
                IChannelModel providingChannel;
                if (channelMapping != null && TryGetSensorFeatureInformation(localRepository, channelMapping, out providingDevice, out providingChannel))
                {
                    consumerName = displayNameAndIconProviderCreator(providingChannel).DisplayName;
                }

                if (repository == null)
                {
                    localRepository.SaveChanges("ChangeLogDisconnectedChannelToChannelview", new[]
                    {
                        new LocalizationElement(consumerName, false),
                        new LocalizationElement(selectedChannel.EntityName, false)
                    });
                }
            }
        }

        /// <summary>
        /// Detaches all channel views and channel mappings from the selected channel and deletes
        /// its sensor visualizations, then saves one change-log entry. It returns early on that
        /// path. Every other path ends in the debug message.
        /// </summary>
        public void DisconnectConsumers<TSlotHost>(TSlotHost slotHostModel, string selectedOperationId, IRepository repository = null)
            where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            using (var localRepository = repositoryFactory.CreateRepository(repository))
            {
                var selectedChannel = GetChannelOfSelectedId(slotHostModel, selectedOperationId, localRepository);
                if (selectedChannel != null)
                {
                    var channelviews = localRepository.GetAssociatedEntities<IChannelviewModel>(selectedChannel, QualifiedName.ChannelViews)?.ToArray();
                    if (channelviews != null)
                    {
                        var channelMappings = localRepository.GetAssociatedEntities<IChannelMappingModel>(selectedChannel, QualifiedName.ChannelMappings)?.ToArray();
                        if (channelMappings != null)
                        {
                            var sensorVisualizations = localRepository.GetAssociatedEntities<IChannelviewModel>(selectedChannel, QualifiedName.ComponentChannelToSensorVisualizationAssociation)?.ToArray();
                            // All three association lookups must succeed and at least one must be
                            // non-empty. For example, a channel with no views, no mappings and no
                            // visualizations skips all work and reaches the debug message.
                            if (sensorVisualizations != null
                                && (channelviews.Any() || channelMappings.Any() || sensorVisualizations.Any()))
                            {
                                foreach (var consumer in channelviews.Concat<ISlotConnectableChannel>(channelMappings))
                                {
                                    DisconnectConsumer(consumer, selectedChannel, localRepository);
                                }

                                if (sensorVisualizations.Any())
                                {
                                    // Sensor visualizations are removed through the visualization
                                    // service instead of being detached one by one like the other
                                    // consumers.
                                    sensorVisualizationService.DeleteSensorVisualization(selectedChannel, localRepository);
                                }

                                if (repository == null)
                                {
                                    // The names are joined with ", ", so views named "A" and "B"
                                    // give "A, B". Only channel-view names are listed.
                                    var consumerNames = string.Join(", ", channelviews.Select(disconnectedConsumer => disconnectedConsumer.EntityName));
                                    localRepository.SaveChanges("ChangeLogDisconnectedChannelToChannelview", new[]
                                    {
                                        new LocalizationElement(consumerNames, false),
                                        new LocalizationElement(selectedChannel.EntityName, false)
                                    });
                                }

                                return;
                            }
                        }
                    }
                }

                Log.Debug("Could not find active channel with id '" + selectedOperationId + "'.");
            }
        }

        /// <summary>
        /// Returns the consumers that are currently attached, together with the connection
        /// service's ignore predicate. When no channel is found, it returns null and an
        /// ignore-everything predicate.
        /// </summary>
        public IObservableCollection<ISlotConnectableChannel> GetConnectedConsumer<TSlotHost>(TSlotHost slotHostModel, string selectedOperationId, out Predicate<ISlotConnectableChannel> ignore, IRepository repository = null)
            where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            using (var localRepository = repositoryFactory.CreateRepository(repository))
            {
                var selectedChannel = GetChannelOfSelectedId(slotHostModel, selectedOperationId, localRepository);
                if (selectedChannel != null)
                {
                    return dualTecConnectionService.GetConnectedConsumers(selectedChannel, localRepository, out ignore);
                }

                Log.Debug("Could not find active channel with id '" + selectedOperationId + "'.");
                ignore = ch => true;
                return null;
            }
        }

        /// <summary>
        /// The provider may yield several channels for one id. Only the first is used, and null
        /// means no channel. This constraint does not require IParameterSetsHostModel, unlike the
        /// other generic methods.
        /// </summary>
        public IChannelModel GetChannelOfSelectedId<TSlotHost>(TSlotHost slotHostModel, string selectedOperationId, IRepository repository = null)
            where TSlotHost : ISlotHostModel, IServiceObject
        {
            return syriTroSlotChannelProvider.GetChannelOfSelectedId(slotHostModel, selectedOperationId, repository).FirstOrDefault();
        }

        /// <summary>
        /// Creates a sensor visualization for the selected channel and, where possible, associates
        /// its datapoints with the channel. It stops silently when the channel is missing or the
        /// service creates nothing.
        /// </summary>
        public void CreateVisualization(ISlotHostModel slotHostModel, ISlotModelBase slotModel, string selectedOperationId, IRepository repository = null)
        {
            using (var localRepository = repositoryFactory.CreateRepository(repository))
            using (var repositoryWithNewItems = createRepositoryWithNewItems(localRepository))
            {
                var selectedChannel = GetChannelOfSelectedId(slotHostModel, selectedOperationId, repositoryWithNewItems);
                if (selectedChannel == null)
                {
                    return;
                }

                var visualization = sensorVisualizationService.CreateSensorVisualization(selectedChannel, slotModel, repositoryWithNewItems);
                if (visualization == null)
                {
                    return;
                }

                // When the grouping service reports a grouping channel, datapoints are associated
                // with that channel instead of the selected one. The slot channel always comes
                // from this call's out parameter.
                IChannelModel groupingChannel;
                ISlotChannelModel slotChannel;
                var connectedChannel = sensorGroupingService.TryGetGroupingChannel(selectedChannel, out groupingChannel, out slotChannel, repositoryWithNewItems)
                    ? groupingChannel
                    : selectedChannel;

                // Association needs a slot channel and a channel that qualifies for visualization.
                // A create function is looked up, but only channel views can be associated.
                if (slotChannel != null && IsVisualizationConnectableChannel(connectedChannel))
                {
                    var createFunction = GetSlotCreateFunctionModel(slotChannel, visualization);
                    var channelview = visualization as IChannelviewModel;
                    if (channelview != null)
                    {
                        datapointviewService.ChangeAssignmentTypeAndAssociateDatapoints(channelview, connectedChannel, createFunction, repositoryWithNewItems);
                    }
                }

                // The wrapper, not the inner repository, saves, so the entities created through it
                // are part of the commit.
                if (repository == null)
                {
                    repositoryWithNewItems.SaveChanges("ChangeLogCreatedSensorVisualization", new[]
                    {
                        new LocalizationElement(selectedChannel.EntityName, false),
                        new LocalizationElement(visualization.EntityName, false)
                    });
                }
            }
        }

        /// <summary>
        /// Deletes the sensor visualizations of the channel. With a caller repository it returns
        /// right after the delete, leaving the save and change log to the caller.
        /// </summary>
        public void DeleteVisualization(ISlotHostModel slotHostModel, string operationId, IRepository repository = null)
        {
            using (var localRepository = repositoryFactory.CreateRepository(repository))
            {
                var channel = GetChannelOfSelectedId(slotHostModel, operationId, localRepository);
                if (channel == null)
                {
                    return;
                }

                var deletedNames = sensorVisualizationService.DeleteSensorVisualization(channel, localRepository)?.ToArray()
                    ?? Array.Empty<string>();

                if (repository != null)
                {
                    return;
                }

                // The change-log key depends on the result. Deleted names are joined, for example
                // ["V1","V2"] becomes "V1, V2". When nothing was deleted, a deactivation entry is
                // written instead.
                if (deletedNames.Any())
                {
                    var names = deletedNames.Aggregate((text, line) => text + ", " + line);
                    if (names != null)
                    {
                        localRepository.SaveChanges("ChangeLogDeletedSensorVisualization", new[]
                        {
                            new LocalizationElement(channel.EntityName, false),
                            new LocalizationElement(names, false)
                        });
                    }
                }
                else
                {
                    localRepository.SaveChanges("ChangeLogDeactivatedSensorVisualization", new[]
                    {
                        new LocalizationElement(channel.EntityName, false)
                    });
                }
            }
        }

        /// <summary>
        /// Renames every visualization of the channel whose name differs from newName, comparing
        /// case-sensitively. Each one is updated through the function service, and a single
        /// change-log entry naming the host is saved.
        /// </summary>
        public void UpdateVisualizationName(ISlotHostModel slotHostModel, string operationId, string newName)
        {
            // This method takes no caller repository, so it always saves on its own when something
            // changed.
            using (var localRepository = repositoryFactory.CreateRepository())
            {
                var channel = GetChannelOfSelectedId(slotHostModel, operationId, localRepository);
                if (channel == null)
                {
                    return;
                }

                var changedCount = 0;
                foreach (ISlotConnectableChannel visualization in sensorVisualizationService.GetSensorVisualizations(channel, localRepository))
                {
                    if (!visualization.EntityName.Equals(newName))
                    {
                        visualization.EntityName = newName;
                        changedCount++;
                        functionService.Update(visualization as IFunctionModel, localRepository);
                    }
                }

                // Example: three visualizations with one already named newName give a count of 2
                // and one save. A count of 0 saves nothing.
                if (changedCount > 0)
                {
                    localRepository.SaveChanges("ChangeLogUpdatedSensorVisualizationName", new[]
                    {
                        new LocalizationElement(slotHostModel.EntityName, false)
                    });
                }
            }
        }

        /// <summary>
        /// Builds an observer over the consumer's channel association. Its value is recomputed from
        /// the collection on each change as "attached to at least one sensor or actuator channel".
        /// Null is returned when no association collection exists.
        /// </summary>
        public IAssociationObserver<bool> CreateConnectionObserver(ISlotConnectableChannel consumer)
        {
            using (var localRepository = repositoryFactory.CreateRepository())
            {
                var channels = localRepository.GetAssociatedEntities<IChannelModel>(consumer, QualifiedName.Channels);
                if (channels != null)
                {
                    return associationObserverCreator(
                        (IObservableCollection<IServiceObject>)channels,
                        (collection, eventArgs) => IsConnected(collection.OfType<IChannelModel>()));
                }

                Log.Debug("Failed to get association collection for '" + consumer.EntityName + "'.");
                return null;
            }
        }

        /// <summary>
        /// One-off check of the same rule the connection observer applies on each change.
        /// </summary>
        public bool IsConnected(ISlotConnectableChannel consumer)
        {
            using (var localRepository = repositoryFactory.CreateRepository())
            {
                IEnumerable<IChannelModel> channels = localRepository.GetAssociatedEntities<IChannelModel>(consumer, QualifiedName.Channels);
                return IsConnected(channels);
            }
        }

        /// <summary>
        /// Detaches through the connection service. For an actuator channel with a channel-view
        /// consumer, it then restores the view's default assignment type and resets its function
        /// timer, undoing the assignment change made on connect.
        /// </summary>
        private void DisconnectConsumer(ISlotConnectableChannel consumer, IChannelModel selectedChannel, IRepository localRepository)
        {
            dualTecConnectionService.Disconnect(consumer, selectedChannel, localRepository);
            if (dualTecInformationService.IsActuator(selectedChannel))
            {
                var channelview = consumer as IChannelviewModel;
                if (channelview != null)
                {
                    datapointviewService.RestoreAssignmentTypeDefaults(channelview, localRepository);
                    functionService.ResetFunctionTimer(localRepository, channelview);
                }
            }
        }

        /// <summary>
        /// Any single sensor or actuator channel is enough. Other channel kinds do not count as a
        /// connection.
        /// </summary>
        private bool IsConnected(IEnumerable<IChannelModel> channels)
        {
            return channels.Any(channel => dualTecInformationService.IsActuator(channel) || dualTecInformationService.IsSensor(channel));
        }

        /// <summary>
        /// Applies each channel parameter of the create function to the channel, verifying
        /// dependent attributes after every write. The channel is updated in the repository once,
        /// and only if something was written.
        /// </summary>
        private void SetChannelParameter(IChannelModel selectedChannel, ISlotSupportedFunctionModel createFunction, IRepository repository)
        {
            var hasChanges = false;
            var channelParameters = createFunction?.ChannelParameter.ToArray();
            if (channelParameters == null)
            {
                return;
            }

            foreach (var parameter in channelParameters)
            {
                // A parameter with a set name is written into that parameter set. If the set has
                // no such entry, the parameter is skipped, because the fallback below only handles
                // parameters without a set name.
                if (!string.IsNullOrWhiteSpace(parameter.Set))
                {
                    var setParameter = selectedChannel.GetParameterSetParameter(parameter.Set, parameter.Id);
                    if (setParameter != null)
                    {
                        setParameter.SetValue<string>(parameter.Value);
                        parameterAttributeDependencyEvaluator.VerifyUpdateAttributes(selectedChannel, setParameter);
                        hasChanges = true;
                        continue;
                    }
                }

                // Without a set name, the parameter goes to the channel's generic parameters. It
                // is written only if a parameter with that id exists.
                if (string.IsNullOrWhiteSpace(parameter.Set) && selectedChannel.Parameters.Any(param => param.Id.Equals(parameter.Id)))
                {
                    var genericParameter = selectedChannel.Parameters[parameter.Id];
                    if (genericParameter != null)
                    {
                        genericParameter.SetValue<string>(parameter.Value);
                        parameterAttributeDependencyEvaluator.VerifyUpdateAttributes(selectedChannel, genericParameter);
                        hasChanges = true;
                    }
                }
            }

            if (hasChanges)
            {
                repository.Update(selectedChannel);
            }
        }

        /// <summary>
        /// Returns the matching create or supported function for the consumer, or null with a debug
        /// message. Callers tolerate null.
        /// </summary>
        private ISlotSupportedFunctionModel GetSlotCreateFunctionModel(ISlotChannelModel slotChannel, ISlotConnectableChannel consumer)
        {
            ISlotSupportedFunctionModel createFunction;
            if (TryGetCreateFunctionFromSource(GetCreateFunctionCandidatesByFunctionId(slotChannel, consumer), out createFunction))
            {
                return createFunction;
            }

            Log.Debug("Failed to get creatable function or supported function for '" + slotChannel.Id + "'.");
            return null;
        }

        /// <summary>
        /// One candidate is taken directly, several are logged and the first is taken, and none or
        /// a null source gives false. Because the slot channel's create function is listed before
        /// the supported functions, it wins whenever it matches.
        /// </summary>
        private bool TryGetCreateFunctionFromSource(IEnumerable<ISlotSupportedFunctionModel> creatableFunctions, out ISlotSupportedFunctionModel foundCreateFunction)
        {
            foundCreateFunction = null;
            var candidates = creatableFunctions?.ToArray();
            if (candidates != null)
            {
                if (candidates.Length == 1)
                {
                    foundCreateFunction = candidates.First();
                }
                else if (candidates.Any())
                {
                    Log.Debug(string.Format("Found {0} suitable create functions.\nTaking the first one.", candidates.Length));
                    foundCreateFunction = candidates.First();
                }
            }

            return foundCreateFunction != null;
        }

        /// <summary>
        /// Only channel views can match. A function matches when its FunctionUrn equals the view's
        /// Urn and either the view's ChannelTypeId equals FunctionId or the view's ChannelTypeUrn
        /// equals the function's ChannelTypeUrn.
        /// </summary>
        private IEnumerable<ISlotSupportedFunctionModel> GetCreateFunctionCandidatesByFunctionId(ISlotChannelModel slotChannelModel, ISlotConnectableChannel consumer)
        {
            var channelviewModel = consumer as IChannelviewModel;
            if (channelviewModel == null)
            {
                return Array.Empty<ISlotSupportedFunctionModel>();
            }

            var createFunctions = slotChannelModel.CreateFunction != null
                ? new ISlotSupportedFunctionModel[] { slotChannelModel.CreateFunction }
                : Array.Empty<ISlotSupportedFunctionModel>();
            var supportedFunctions = slotChannelModel.SupportedFunctions ?? Array.Empty<ISlotSupportedFunctionModel>();

            return createFunctions.Concat(supportedFunctions).Where(fun =>
                channelviewModel.Urn.Equals(fun.FunctionUrn)
                && (channelviewModel.ChannelTypeId?.Equals(fun.FunctionId) == true || channelviewModel.ChannelTypeUrn.Equals(fun.ChannelTypeUrn)));
        }

        /// <summary>
        /// The parameter is named previousSlotModel because the selection currently stored for that
        /// slot is read first. The new value is written only through the activation result's slot
        /// set-up.
        /// </summary>
        private void SetSelectedOperationId<TSlotHost>(TSlotHost slotHostModel, ISlotModelBase previousSlotModel, IRepository repository, string selectedOperationId = null)
            where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            var previousOperationId = GetSelectedOperationId(slotHostModel, previousSlotModel);
            // Deletes the visualizations of the previously selected channel before the selection
            // changes, since the old id cannot be read afterwards.
            DeleteUnusedSensorVisualizations(slotHostModel, repository, previousOperationId);

            var activationResult = slotActivationEvaluator.UpdateActivation(slotHostModel, previousSlotModel, selectedOperationId);
            // When the evaluator returns null, no slot, parameter or channel changes. Only the
            // visualization deletion above has taken effect.
            if (activationResult != null)
            {
                // Deactivations run before activations. If an id appears in both lists, the
                // activation runs last and leaves its channels enabled and visible.
                DeactivateSlots(repository, slotHostModel, activationResult.InactiveSlots?.ToArray() ?? Array.Empty<ISlotDeactivation>());
                ActivateSlots(repository, slotHostModel, activationResult.ActiveSlots?.ToArray() ?? Array.Empty<ISlotActivation>());
                repository.Update(slotHostModel);
            }
        }

        /// <summary>
        /// Only the first enabled channel for the id is considered, and only a sensor channel has
        /// its visualizations deleted.
        /// </summary>
        private void DeleteUnusedSensorVisualizations<TSlotHost>(TSlotHost slotHostModel, IRepository repository, string selectedOperationId = null)
            where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            var channel = GetSlotChannels(slotHostModel, selectedOperationId, repository)?.FirstOrDefault(slotChannel => slotChannel.Enabled);
            if (channel != null && dualTecInformationService.IsSensor(channel))
            {
                sensorVisualizationService.DeleteSensorVisualization(channel, repository);
            }
        }

        /// <summary>
        /// For each deactivated slot: disable it, clear its selection parameter to an empty string,
        /// detach the consumers of its inactive operation ids, and disable and hide the host
        /// channels bound to those ids.
        /// </summary>
        private void DeactivateSlots<TSlotHost>(IRepository repository, TSlotHost slotHostModel, params ISlotDeactivation[] inactiveSlots)
            where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            foreach (var inactiveSlot in inactiveSlots)
            {
                inactiveSlot.Slot.Enabled = false;
                SetupSelectionParameters(slotHostModel, inactiveSlot.Slot, string.Empty);
                DisconnectConsumers(repository, slotHostModel, inactiveSlot.InactiveOperationIds);
                SetupRelatedChannels(repository, slotHostModel, false, inactiveSlot.InactiveOperationIds.ToArray());
            }
        }

        /// <summary>
        /// For each activated slot: enable it, store the active id as its selection, detach and
        /// hide the channels of its inactive ids, then enable and show the channels of the active
        /// id. The last step comes after the hiding so the active id ends up visible.
        /// </summary>
        private void ActivateSlots<TSlotHost>(IRepository repository, TSlotHost slotHostModel, params ISlotActivation[] activeSlots)
            where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            foreach (var activeSlot in activeSlots)
            {
                activeSlot.Slot.Enabled = true;
                SetupSelectionParameters(slotHostModel, activeSlot.Slot, activeSlot.ActiveOperationId);
                DisconnectConsumers(repository, slotHostModel, activeSlot.InactiveOperationIds);
                SetupRelatedChannels(repository, slotHostModel, false, activeSlot.InactiveOperationIds.ToArray());
                SetupRelatedChannels(repository, slotHostModel, true, new[] { activeSlot.ActiveOperationId });
            }
        }

        private void SetupSelectionParameters<TSlotHost>(TSlotHost slotHostModel, ISlotModelBase slotModelBase, string value = null)
            where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            var selectionParameter = GetSlotSelectionParameter(slotHostModel, slotModelBase);
            if (selectionParameter != null)
            {
                // A null value is stored as an empty string, so a cleared selection is always ""
                // and not null.
                selectionParameter.Value = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Calls the public overload once per id with the shared repository. Because a repository
        /// is passed, no id triggers its own save or change-log entry.
        /// </summary>
        private void DisconnectConsumers<TSlotHost>(IRepository repository, TSlotHost slotHostModel, params string[] operationIdsToDisable)
            where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            foreach (var operationId in operationIdsToDisable)
            {
                DisconnectConsumers<TSlotHost>(slotHostModel, operationId, repository);
            }
        }

        /// <summary>
        /// Sets both Enabled and Visible of every host child channel whose SlotId equals one of the
        /// ids. For example, ids {"op1"} with enabled false hide every channel bound to op1. A
        /// missing child collection does nothing.
        /// </summary>
        private void SetupRelatedChannels<TSlotHost>(IRepository repository, TSlotHost slotHostModel, bool enabled = false, params string[] operationIds)
            where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            var hostChannels = repository.GetChildCollection<IChannelModel>(slotHostModel, QualifiedName.Channels)?.ToArray();
            if (hostChannels == null)
            {
                return;
            }

            foreach (var hostChannel in hostChannels)
            {
                if (operationIds.Any(operationId => operationId.Equals(hostChannel.SlotId)))
                {
                    hostChannel.Enabled = hostChannel.Visible = enabled;
                    repository.Update(hostChannel);
                }
            }
        }

        /// <summary>
        /// Unlike GetChannelOfSelectedId, returns all channels for the id so the caller can pick by
        /// its own condition.
        /// </summary>
        private IEnumerable<IChannelModel> GetSlotChannels<TSlotHost>(TSlotHost slotHost, string slotChannelId, IRepository repository)
            where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            return syriTroSlotChannelProvider.GetChannelOfSelectedId(slotHost, slotChannelId, repository);
        }

        /// <summary>
        /// Returns the first slot that contains a channel with this id, or null. Several matches
        /// are logged as an error but the first one is still used.
        /// </summary>
        private ISlotModelBase GetSlotFromChannelId<TSlotHost>(TSlotHost slotHost, string slotChannelId)
            where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            var slots = GetSlotsFromChannelId(slotHost, slotChannelId)?.ToArray();
            if (slots == null || !slots.Any())
            {
                return null;
            }

            if (slots.Length > 1)
            {
                Log.Error(string.Format("There are too many channels with id '{0}' for host '{1}'.", slotChannelId, slotHost.Id));
            }

            return slots.First();
        }

        /// <summary>
        /// A lazy iterator over the slots whose channels include the id. Missing slot definitions
        /// produce an empty sequence.
        /// </summary>
        private IEnumerable<ISlotModelBase> GetSlotsFromChannelId<TSlotHost>(TSlotHost slotHost, string slotChannelId)
            where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            var slots = slotHost.SlotDefinitions?.FindSlots((Predicate<ISlotModelBase>)null)?.ToArray()
                ?? Array.Empty<ISlotModelBase>();

            foreach (var slot in slots)
            {
                var slotChannelIds = slot.SlotChannels.Select(slotChannel => slotChannel.Id).ToArray();
                if (slotChannelIds.Contains(slotChannelId))
                {
                    yield return slot;
                }
            }
        }

        /// <summary>
        /// The slot definitions name the parameter set and each slot names its key. The entry must
        /// be a string parameter, otherwise null is returned, so other parameter types are never
        /// read as selections.
        /// </summary>
        private IParameterStringModel GetSlotSelectionParameter<TSlotHost>(TSlotHost slotHostModel, ISlotModelBase slotModel)
            where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            var parameterSetName = slotHostModel.SlotDefinitions.ParameterSetName;
            if (parameterSetName == null)
            {
                return null;
            }

            var parameterSet = slotHostModel.ParameterSetsModel[parameterSetName];
            return parameterSet?[slotModel.ParameterKey] as IParameterStringModel;
        }

        /// <summary>
        /// Wraps the consumer list in a filtered collection that keeps only channel views matching
        /// one of the slot channel's supported functions. The create function is not considered
        /// here, and the final item callback does nothing.
        /// </summary>
        private IObservableCollection<ISlotConnectableChannel> FilterConnectableConsumer(IObservableCollection<ISlotConnectableChannel> connectableConsumers, ISlotChannelModel selectedSlotChannel)
        {
            return observableCollectionFactory.CreateWithFilter<ISlotConnectableChannel>(
                (consumer, createdRepository) => selectedSlotChannel.SupportedFunctions.Any(func =>
                {
                    var channelview = consumer as IChannelviewModel;
                    return channelview != null
                        && func.FunctionUrn.Equals(channelview.Urn)
                        && (!string.IsNullOrWhiteSpace(func.FunctionId) && func.FunctionId.Equals(channelview.ChannelTypeId)
                            || !string.IsNullOrWhiteSpace(func.ChannelTypeUrn) && func.ChannelTypeUrn.Equals(channelview.ChannelTypeUrn));
                }),
                connectableConsumers,
                (item, repository, update, host) => { });
        }

        /// <summary>
        /// A channel qualifies if it is a sensor, or if it has both a channel URN and a style URN
        /// and is not an actuator. &amp;&amp; binds tighter than ||, so the sensor test alone is
        /// enough.
        /// </summary>
        private bool IsVisualizationConnectableChannel(IChannelModel channel)
        {
            return dualTecInformationService.IsSensor(channel)
                || dualTecInformationParameterInvestigator.GetChannelUrn(channel) != null
                && dualTecInformationParameterInvestigator.GetStyleUrn(channel) != null
                && !dualTecInformationService.IsActuator(channel);
        }

        /// <summary>
        /// Resolves the device and channel that provide data to a channel mapping. The chain stops
        /// at the first step that yields null, logging that step's message and leaving both outputs
        /// null.
        /// </summary>
        private bool TryGetSensorFeatureInformation(IRepository repository, IChannelMappingModel channelMappingModel, out IPhysicalDeviceModel providingDevice, out IChannelModel providingChannel)
        {
            IPhysicalDeviceModel supportingDevice;
            IChannelModel[] channels;
            IChannelModel foundProvidingChannel;
            IPhysicalDeviceModel foundProvidingDevice;

            // SingleOrDefault throws when more than one device is associated with the mapping. No
            // device yields null and ends the chain.
            if (TryEvaluate(
                    () => repository.GetAssociatedEntities<IPhysicalDeviceModel>(channelMappingModel, QualifiedName.ChannelMapping2DeviceAssociation).SingleOrDefault(),
                    out supportingDevice,
                    () => "No associated devices found.")
                && TryEvaluate(
                    () => repository.GetAssociatedEntities<IChannelModel>(channelMappingModel, QualifiedName.Channels)?.ToArray(),
                    out channels,
                    () => "No channels are connected ot the channel mapping.")
                && TryEvaluate(
                    () => channels.FirstOrDefault(ch =>
                    {
                        var parentDevice = repository.GetParent<IPhysicalDeviceModel>(ch);
                        return parentDevice != null && parentDevice != supportingDevice;
                    }),
                    out foundProvidingChannel,
                    () => "No providing channel found.")
                && TryEvaluate(
                    () => repository.GetParent<IPhysicalDeviceModel>(foundProvidingChannel),
                    out foundProvidingDevice,
                    () => "Failed to find the feature providing device."))
            {
                providingDevice = foundProvidingDevice;
                providingChannel = foundProvidingChannel;
                return true;
            }

            providingDevice = null;
            providingChannel = null;
            return false;
        }

        /// <summary>
        /// Evaluates once and treats any non-null value as success. The failure message is built
        /// only when it is logged.
        /// </summary>
        private bool TryEvaluate<T>(Func<T> evaluate, out T result, Func<string> failureMessage)
        {
            var value = evaluate();
            if (value != null)
            {
                result = value;
                return true;
            }

            result = default(T);
            Log.Debug(failureMessage());
            return false;
        }
    }
}
