/*
 * Decides whether a consumer, such as a function, channel view or channel mapping, may be linked
 * to a DualTec channel connector, and creates or removes those links as repository associations.
 * Every connectability check funnels into EvaluateToCanConnect. It looks up actuator or sensor
 * information for the connector and applies a different rule to each. An actuator allows at most
 * one link in each direction, while a sensor needs a style match with an actuator already on the
 * consumer, or possible actuator mappings. The listing methods return aggregated collections of
 * channel views and channel mappings plus an out predicate the caller uses to hide entries.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Channel;
    using Selsatia.Sollemex.Core.Contracts.Parameter;
    using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;
    using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Logging;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// Represents a service for connecting consumers with DualTec actuator and sensor channel connectors.
    /// </summary>
    public class DualTecConnectionService : IDualTecConnectionService
    {
        /// <summary>
        /// Receives the debug messages that explain why a connection was refused.
        /// </summary>
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(DualTecConnectionService));

        private readonly IDualTecInformationService dualTecInformationService;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly ISyriTroConsumerProvider syriTroConsumerProvider;
        private readonly IObvobexChannelMappingParameterReadOnlyInvestigator obvobexChannelMappingParameterReadOnlyInvestigator;
        private readonly IChannelConnectorConnectableProvider channelConnectorConnectableProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="DualTecConnectionService" /> class.
        /// </summary>
        /// <param name="dualTecInformationService">The DualTec information service.</param>
        /// <param name="currentProjectProvider">The current project repository provider.</param>
        /// <param name="repositoryFactory">The factory for creating repository instances.</param>
        /// <param name="syriTroConsumerProvider">The SyriTro consumer provider.</param>
        /// <param name="obvobexChannelMappingParameterReadOnlyInvestigator">The service for investigating parameters of a channel mapping.</param>
        /// <param name="channelConnectorConnectableProvider">The channel connector connectable provider.</param>
        public DualTecConnectionService(
            IDualTecInformationService dualTecInformationService,
            ICurrentProjectProvider currentProjectProvider,
            IRepositoryFactory repositoryFactory,
            ISyriTroConsumerProvider syriTroConsumerProvider,
            IObvobexChannelMappingParameterReadOnlyInvestigator obvobexChannelMappingParameterReadOnlyInvestigator,
            IChannelConnectorConnectableProvider channelConnectorConnectableProvider)
        {
            this.dualTecInformationService = dualTecInformationService;
            this.currentProjectProvider = currentProjectProvider;
            this.repositoryFactory = repositoryFactory;
            this.syriTroConsumerProvider = syriTroConsumerProvider;
            this.obvobexChannelMappingParameterReadOnlyInvestigator = obvobexChannelMappingParameterReadOnlyInvestigator;
            this.channelConnectorConnectableProvider = channelConnectorConnectableProvider;
        }

        /// <inheritdoc />
        public bool CanConnect(ISlotConnectableChannel consumer, IChannelConnectorConnectable connectable, IRepository repository)
        {
            // Strict check: ignoreExistingConnection is false, so an existing link to this
            // connector counts against the consumer, unlike the listing paths, which pass true.
            // The caller's repository is handed to the factory rather than used directly.
            return this.EvaluateToCanConnect(consumer, connectable, false, repository);
        }

        /// <inheritdoc />
        public void Connect(ISlotConnectableChannel consumer, IChannelConnectorConnectable connectable, IRepository repository)
        {
            // Channels are linked under the Channels association and channel mappings under
            // ChannelMappings; any other connectable kind is left untouched without error.
            if (connectable is IChannelModel channel)
            {
                repository.CreateAssociation(consumer, channel, QualifiedName.Channels);
            }
            else if (connectable is IChannelMappingModel channelMapping)
            {
                repository.CreateAssociation(consumer, channelMapping, QualifiedName.ChannelMappings);
            }
        }

        /// <inheritdoc />
        public void Disconnect(ISlotConnectableChannel consumer, IChannelConnectorConnectable connectable, IRepository repository)
        {
            if (connectable is IChannelModel channel)
            {
                var consumerAsMapping = consumer as IChannelMappingModel;

                // A channel is unlinked unless the consumer is the very channel mapping that
                // GetRelatedChannelMapping reports for that channel; that link is kept. A consumer
                // that is not a mapping, or a null related mapping, leads to deletion.
                if (consumerAsMapping == null || this.channelConnectorConnectableProvider.GetRelatedChannelMapping(channel, repository)?.Equals(consumerAsMapping) != true)
                {
                    repository.DeleteAssociation<IChannelModel>(consumer, channel, QualifiedName.Channels);
                }
            }

            // This is a separate if rather than an else-if, so an object that is both a channel
            // and a channel mapping goes through both removals.
            if (connectable is IChannelMappingModel channelMapping)
            {
                repository.DeleteAssociation<IChannelMappingModel>(consumer, channelMapping, QualifiedName.ChannelMappings);
            }
        }

        /// <inheritdoc />
        public IObservableCollection<ISlotConnectableChannel> GetConnectedConsumers(IChannelConnectorConnectable connectable, IRepository repository, out Predicate<ISlotConnectableChannel> ignore)
        {
            // Mappings linked to the connector under ChannelMappings; they are returned alongside
            // the channel views and decide whether the ignore rule below applies.
            var connectedCmWithSameId = repository.GetAssociatedEntities<ISlotConnectableChannel>(connectable, QualifiedName.ChannelMappings);

            // By default nothing is hidden.
            ignore = ch => false;

            if (connectedCmWithSameId.Any())
            {
                var cmChannelMapping = this.channelConnectorConnectableProvider.GetRelatedChannelMapping(connectable, repository);

                if (cmChannelMapping != null)
                {
                    var channelMappingId = cmChannelMapping.Id?.Id;
                    if (channelMappingId != null)
                    {
                        // The connector's related channel mapping is hidden by comparing inner Id
                        // values, so a consumer with a null Id is never hidden. Example: related
                        // mapping Id X, linked mappings X and Y, and only Y stays visible.
                        ignore = ch => ch.Id?.Id?.Equals(channelMappingId) == true;
                    }
                }
            }

            // Channel views come first, then the linked channel mappings.
            return this.CreateAggregatedItemsCollection(
                repository.GetAssociatedEntities<ISlotConnectableChannel>(connectable, QualifiedName.ChannelViews),
                connectedCmWithSameId);
        }

        /// <inheritdoc />
        public IObservableCollection<ISlotConnectableChannel> GetConnectableConsumers(
            IChannelConnectorConnectable connectable,
            string operationId,
            IRepository repository,
            out Predicate<ISlotConnectableChannel> ignore)
        {
            // Without an opened project there is nothing to offer: every candidate is ignored and
            // null is returned, so callers must handle a null collection.
            var currentProject = this.currentProjectProvider.GetCurrentOpenedProject();
            if (currentProject != null)
            {
                var channelviews = repository.GetChildCollection<ISlotConnectableChannel>(currentProject, QualifiedName.ChannelViews);
                var channelMappings = repository.GetChildCollection<ISlotConnectableChannel>(currentProject, QualifiedName.ChannelMappings);

                // The default filter reruns the full connectability check for each candidate, with
                // existing connections tolerated.
                ignore = ch => !this.EvaluateToCanConnect(ch, connectable, true);

                if (channelMappings.Any())
                {
                    // The provider names the mappings that cannot be connected for this
                    // operationId. The predicate is then replaced so that those mappings are
                    // hidden, as is any candidate that fails the normal check.
                    var notConnectableChannelMapping = this.channelConnectorConnectableProvider.GetUnconnectableChannelConnectors(
                        channelMappings.OfType<IChannelMappingModel>(),
                        repository,
                        operationId).ToArray();

                    if (notConnectableChannelMapping != null)
                    {
                        ignore = ch => !this.CanConnectChannelMapping(ch, connectable, notConnectableChannelMapping);
                    }
                }

                // Channel views first, then the project's channel mappings.
                return this.CreateAggregatedItemsCollection(channelviews, channelMappings);
            }

            ignore = ch => true;
            return null;
        }

        /// <summary>
        /// Returns false when the candidate's inner Id equals the Id of any listed unconnectable
        /// mapping; otherwise it returns the result of EvaluateToCanConnect with existing
        /// connections tolerated. A listed entry or a candidate with a null Id is not compared.
        /// Example: the list holds Ids A and B; candidate B gives false, while candidate C depends
        /// only on the evaluation. The evaluation runs once per compared entry and once more at the
        /// end, and each run creates a repository.
        /// </summary>
        private bool CanConnectChannelMapping(ISlotConnectableChannel channelMapping, IChannelConnectorConnectable connectable, params IChannelMappingModel[] notConnectableChannelMappings)
        {
            var canConnect = true;

            if (notConnectableChannelMappings.Any())
            {
                foreach (var current in notConnectableChannelMappings)
                {
                    var currentId = current.Id?.Id;
                    if (currentId != null)
                    {
                        var channelMappingId = channelMapping.Id?.Id;
                        if (channelMappingId != null)
                        {
                            canConnect &= !currentId.Equals(channelMappingId) && this.EvaluateToCanConnect(channelMapping, connectable, true);
                        }
                    }
                }
            }

            return canConnect && this.EvaluateToCanConnect(channelMapping, connectable, true);
        }

        /// <summary>
        /// Central rule set shared by CanConnect, the listing predicates and
        /// CanConnectChannelMapping. Actuator information is checked before sensor information. A
        /// connector with neither is logged and refused, as is any consumer that fails
        /// IsConnectableConsumer.
        /// </summary>
        private bool EvaluateToCanConnect(
            ISlotConnectableChannel consumer,
            IChannelConnectorConnectable connectable,
            bool ignoreExistingConnection,
            IRepository givenRepository = null)
        {
            // The repository comes from the factory, seeded with the caller's repository when one
            // is given, or null from the listing paths. It is disposed when the method returns on
            // any path.
            using (var repository = this.repositoryFactory.CreateRepository(givenRepository))
            {
                if (this.IsConnectableConsumer(consumer))
                {
                    if (this.TryGetActuatorInformation(connectable, out var channelDualTecInformation))
                    {
                        // Both sides must be free: the actuator may hold at most one consumer, and
                        // the consumer at most one actuator channel. With ignoreExistingConnection
                        // false, even that single existing link blocks.
                        return this.VerifyActuatorConsumerConnections(repository, connectable, consumer, ignoreExistingConnection)
                            && this.VerifyConsumerActuatorConnections(repository, connectable, consumer, ignoreExistingConnection);
                    }

                    if (this.TryGetSensorInformation(connectable, out var connectableDualTecInformation))
                    {
                        // Only the first actuator channel on the consumer is considered; its style
                        // decides which sensor mappings fit.
                        var consumerChannelDualTecInformation = this.GetConnectedActuatorChannels(repository, consumer)?.FirstOrDefault();
                        if (consumerChannelDualTecInformation != null)
                        {
                            var actuatorStyleUrn = consumerChannelDualTecInformation.DualTecStyleUrn;
                            // The sensor must offer a mapping whose ActuatorStyleUrn equals that
                            // actuator's style; otherwise the pair is logged and refused.
                            if (actuatorStyleUrn != null && connectableDualTecInformation.Mappings.Any(mapping => mapping.ActuatorStyleUrn == actuatorStyleUrn))
                            {
                                var connectedSensorChannels = this.GetConnectedSensorChannels(repository, consumer)?.ToArray() ?? Array.Empty<IDualTecChannelInformation>();

                                // Several sensors may share a consumer; only a second link to this
                                // same sensor is refused, and only when existing connections are
                                // not ignored. Example: consumer linked to sensors S1 and S2; S3
                                // is allowed, and rechecking S1 with ignoreExistingConnection
                                // false is refused.
                                return !connectedSensorChannels.Any() || ignoreExistingConnection || !connectedSensorChannels.Any(info => info.Connectable.Equals(connectable));
                            }

                            Log.Debug($"Failed to get mappings for '{connectableDualTecInformation.DualTecChannelUrn}/{connectableDualTecInformation.DualTecStyleUrn}'.");

                            return false;
                        }
                        else if (consumer is IChannelviewModel channelview && (this.dualTecInformationService.GetPossibleActuatorMappings(channelview, connectable, repository)?.Any() == true))
                        {
                            // With no actuator connected yet, a channel view still qualifies when
                            // the information service reports possible actuator mappings for it
                            // and this sensor; the same duplicate-sensor rule then applies.
                            var connectedSensorChannels = this.GetConnectedSensorChannels(repository, consumer)?.ToArray() ?? Array.Empty<IDualTecChannelInformation>();

                            return !connectedSensorChannels.Any() || ignoreExistingConnection || !connectedSensorChannels.Any(info => info.Connectable.Equals(connectable));
                        }
                        else if (consumer is IChannelMappingModel channelMapping && (this.dualTecInformationService.GetPossibleActuatorMappings(channelMapping, connectable, repository)?.Any() ?? false))
                        {
                            // Same route for a channel mapping consumer; a null result from the
                            // service counts as no possible mappings.
                            var connectedSensorChannels = this.GetConnectedSensorChannels(repository, consumer)?.ToArray() ?? Array.Empty<IDualTecChannelInformation>();

                            return !connectedSensorChannels.Any() || ignoreExistingConnection || !connectedSensorChannels.Any(info => info.Connectable.Equals(connectable));
                        }
                    }
                    else
                    {
                        // Logging only; the connector's kind decides which type URN is reported.
                        if (connectable is IChannelModel tempConnectable)
                        {
                            Log.Debug($"The channel '{tempConnectable.TypeUrn}' has no DualTec information.");
                        }

                        if (connectable is IChannelMappingModel tempConnectable2)
                        {
                            Log.Debug($"The channel '{tempConnectable2.ChannelTypeUrn}' has no DualTec information.");
                        }
                    }
                }

                // Reached when the consumer is not connectable, or when a sensor fits none of the
                // branches above. It is also reached after logging a connector that has no DualTec
                // information.
                return false;
            }
        }

        /// <summary>
        /// Gate applied before any actuator or sensor rule; a false result makes
        /// EvaluateToCanConnect refuse the pair.
        /// </summary>
        private bool IsConnectableConsumer(ISlotConnectableChannel consumer)
        {
            var functionModel = consumer as IFunctionModel;
            // Plain functions qualify on their own. Non-functions and grouping visualizations
            // qualify only as channel mappings whose OBVOBEX connection type is not None.
            if (functionModel == null || this.IsSensorRepresentation(functionModel))
            {
                return consumer is IChannelMappingModel connectableCm
                    && this.obvobexChannelMappingParameterReadOnlyInvestigator.GetConnectionType(connectableCm) != ChannelMappingConnectionType.None;
            }

            return true;
        }

        /// <summary>
        /// Grouping visualizations count as sensor representations, which forces a function
        /// consumer through the channel mapping route in IsConnectableConsumer.
        /// </summary>
        private bool IsSensorRepresentation(IFunctionModel consumer)
        {
            return this.syriTroConsumerProvider.IsGroupingVisualization(consumer);
        }

        /// <summary>
        /// Actuator side: the channel views and channel mappings already linked to the connector.
        /// </summary>
        private bool VerifyActuatorConsumerConnections(
                IRepository repository,
                IChannelConnectorConnectable connectable,
                ISlotConnectableChannel consumer,
                bool ignoreExistingConnection)
        {
            return this.VerifyActuatorConnections(
                connectable,
                consumer,
                source => this.GetAssociatedConnectableChannels(repository, source),
                ignoreExistingConnection);
        }

        /// <summary>
        /// Consumer side: the actuator channels already linked to the consumer. Its only caller
        /// always passes ignoreExistingConnection explicitly.
        /// </summary>
        private bool VerifyConsumerActuatorConnections(
            IRepository repository,
            IChannelConnectorConnectable connectable,
            ISlotConnectableChannel consumer,
            bool ignoreExistingConnection = true)
        {
            return this.VerifyActuatorConnections(
                consumer,
                connectable,
                source => this.GetConnectedActuatorChannels(repository, source)?.Select(info => info.Connectable),
                ignoreExistingConnection);
        }

        /// <summary>
        /// One-link rule shared by both directions. Zero connected items passes. One item passes
        /// only when ignoreExistingConnection is true and that item equals target. Two or more
        /// items are logged and refused. A null collection makes the length comparison false, so it
        /// is refused as well.
        /// </summary>
        private bool VerifyActuatorConnections<TSource, TTarget>(
            TSource source,
            TTarget target,
            Func<TSource, IEnumerable<TTarget>> getConnectedItems,
            bool ignoreExistingConnection = true)
            where TSource : IServiceObject, INamedEntity
            where TTarget : IServiceObject, INamedEntity
        {
            var connectedItems = getConnectedItems(source)?.ToArray();
            if (connectedItems?.Length <= 1)
            {
                return !connectedItems.Any() || (ignoreExistingConnection && connectedItems.Any(connectedItem => connectedItem.Equals(target)));
            }

            Log.Debug($"There too many {target.GetType().Name} connections for {source.GetType().Name} with the name '{source.EntityName}'.");

            return false;
        }

        private bool TryGetActuatorInformation(
            IChannelConnectorConnectable connectable,
            out IDualTecChannelInformation channelDualTecInformation)
        {
            // A null result from the information service means the connector carries no actuator
            // information; the out value is then null as well.
            channelDualTecInformation = this.dualTecInformationService.GetActuatorInformation(connectable);
            return channelDualTecInformation != null;
        }

        private bool TryGetSensorInformation(
            IChannelConnectorConnectable connectable,
            out IDualTecChannelInformation channelDualTecInformation)
        {
            // Same pattern for sensor information; null means the connector is not treated as a
            // sensor.
            channelDualTecInformation = this.dualTecInformationService.GetSensorInformation(connectable);
            return channelDualTecInformation != null;
        }

        private IEnumerable<ISlotConnectableChannel> GetAssociatedConnectableChannels(IRepository repository, IChannelConnectorConnectable connectable)
        {
            // Channel views first, then channel mappings, both taken from the connector's
            // associations.
            return this.GetConnectedChannelviews(repository, connectable)
                .Concat(this.GetConnectedChannelMappings(repository, connectable));
        }

        private IEnumerable<ISlotConnectableChannel> GetConnectedChannelviews(IRepository repository, IChannelConnectorConnectable connectable)
        {
            // Snapshot as an array; a null association result becomes an empty array, so callers
            // can enumerate without checks.
            return repository.GetAssociatedEntities<IChannelviewModel>(connectable, QualifiedName.ChannelViews)?.ToArray()
                ?? Array.Empty<IChannelviewModel>();
        }

        private IEnumerable<ISlotConnectableChannel> GetConnectedChannelMappings(IRepository repository, IChannelConnectorConnectable connectable)
        {
            return repository.GetAssociatedEntities<IChannelMappingModel>(connectable, QualifiedName.ChannelMappings)?.ToArray()
                ?? Array.Empty<IChannelMappingModel>();
        }

        private IEnumerable<IChannelModel> GetConnectedChannels(IRepository repository, ISlotConnectableChannel consumer)
        {
            // Channels attached to the consumer under the Channels association, the same
            // association Connect creates for a channel.
            return repository.GetAssociatedEntities<IChannelModel>(consumer, QualifiedName.Channels)?.ToArray()
                ?? Array.Empty<IChannelModel>();
        }

        private IDualTecChannelInformation[] GetConnectedActuatorChannels(IRepository repository, ISlotConnectableChannel consumer)
        {
            // Each channel is turned into its actuator information, or null when it has none, and
            // the predicate drops the nulls. The result is an array, empty rather than null.
            return this.GetConnectedChannels(repository, consumer).SelectWhere(
                channel => this.TryGetActuatorInformation(channel, out var dualTecInformation) ? dualTecInformation : null,
                dualTecInformation => dualTecInformation != null).ToArray();
        }

        private IDualTecChannelInformation[] GetConnectedSensorChannels(IRepository repository, ISlotConnectableChannel consumer)
        {
            // Same projection for sensor information, used for the duplicate-sensor rule in
            // EvaluateToCanConnect.
            return this.GetConnectedChannels(repository, consumer).SelectWhere(
                channel => this.TryGetSensorInformation(channel, out var dualTecInformation) ? dualTecInformation : null,
                dualTecInformation => dualTecInformation != null).ToArray();
        }

        private IObservableCollection<ISlotConnectableChannel> CreateAggregatedItemsCollection(
            params IObservableCollection<ISlotConnectableChannel>[] collections)
        {
            // Joins the given collections, in the order passed, into one observable collection.
            return new AggregatedObservableCollection<ISlotConnectableChannel>(collections);
        }
    }
}
