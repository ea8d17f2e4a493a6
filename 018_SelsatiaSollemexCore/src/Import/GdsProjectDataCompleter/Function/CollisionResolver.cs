/*
 * Resolves channel collisions found during import by moving association entries onto free
 * channels. MapToFreeChannel asks the free-channel finder for movable and unresolvable channels.
 * With no unresolvable ones it hands the movable pairs to ChannelMover; otherwise it asks the
 * decision controller whether to remove, patch or ignore. Patching goes through
 * CollisionConflictService, which collects the service objects linked to the unresolvable channels
 * and accepts the patch only when at most one distinct object is involved; that object's XML is
 * then queued in the RemoveXml patch result bag. ChannelMover moves each pair and then rewrites
 * either the free channel's identity fields or the channel view's names, depending on the
 * association kind.
 */
namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Contracts;
    using Contracts.Commissioning;
    using IEntry = Selsatia.Sollemex.Core.Contracts.Import.IEntry;
    using Contracts.Import;
    using DeviceRepositoryPatcher;
    using Extensions;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter;
    using Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.Function;
    using Selsatia.Sollemex.Resources;
    using log4net;
    using Universal.Annotations;
    using Universal.Extensions;
    using Universal.Interfaces;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
    using Universal.Logging;
    using Universal.Types;

    internal class CollisionResolver : ICollisionResolver
    {
        /// <summary>
        /// String form of the qualified name, produced by its TypeConverter; ChannelMover compares
        /// association Uaids against it to tell function-timer associations from all others.
        /// </summary>
        private static readonly string ChannelViewsToFunctionTimerChannels =
            TypeDescriptor.GetConverter(typeof(QualifiedName)).ConvertToString(QualifiedName.ChannelViewsToFunctionTimerChannels);

        private readonly IFreeChannelEntryFinder freeChannelEntryFinder;
        private readonly Func<IEnumerable<IEntry>, IEntityRetriever> createConflictingChannelRetriever;
        private readonly IDecisionController decisionController;
        private readonly Func<IEnumerable<IEntry>, IDeviceRepositoryRemoveOperation> createDeviceRepositoryRemoveOperation;
        /// <summary>
        /// The RemoveXml bag is fetched from the bag store only the first time a patch queues a
        /// deletion.
        /// </summary>
        private readonly Lazy<IPatchResult> patchResult;
        private readonly ICollisionConflictService conflictService;
        private readonly IChannelMover channelMover;

        private static readonly ILog Log =
            EnUsLogManager.GetLogger(typeof(CollisionResolver));

        /// <summary>
        /// Resolved from the runtime scope on first use in MapToFreeChannel, then the same instance
        /// is shared by the finder, the mover and the conflict path on every later call.
        /// </summary>
        private Lazy<IEntityRetriever> entityRetrieverLazy;

        public CollisionResolver(
            IFreeChannelEntryFinder freeChannelEntryFinder,
            Func<IEnumerable<IEntry>, IEntityRetriever> createConflictingChannelRetriever,
            IDecisionController decisionController,
            IPatchResultBag patchResultBag,
            Func<IEnumerable<IEntry>, IDeviceRepositoryRemoveOperation> createDeviceRepositoryRemoveOperation,
            ICollisionConflictService conflictService,
            IChannelMover channelMover,
            IRuntimeScope scope)
        {
            this.createDeviceRepositoryRemoveOperation = createDeviceRepositoryRemoveOperation;
            this.conflictService = conflictService;
            this.channelMover = channelMover;
            this.freeChannelEntryFinder = freeChannelEntryFinder;
            this.createConflictingChannelRetriever = createConflictingChannelRetriever;
            this.decisionController = decisionController;
            this.patchResult = new Lazy<IPatchResult>(() => patchResultBag.GetBag(PatchResultBagName.RemoveXml));
            entityRetrieverLazy = new Lazy<IEntityRetriever>(scope.Resolve<IEntityRetriever>);
        }

        public void MapToFreeChannel(IEnumerable<IAssocEntry> assocEntries, IEnumerable<IEntry> deviceEntries)
        {
            var assocEntriesArray = assocEntries.ToArray();
            // The entries are materialised once, so the finder and the mover or conflict path see
            // the same entries without enumerating the caller's sequence again.
            var finderResult = freeChannelEntryFinder.Find(assocEntriesArray, entityRetrieverLazy.Value);
            // A single unresolvable channel sends the whole batch to the user decision; movable
            // channels are then moved only if the user picks Patch and the conflict passes the
            // check.
            if (finderResult.UnresolvableChannels.Any())
            {
                ResolveUnPatchableConflict(assocEntriesArray, entityRetrieverLazy.Value, finderResult);
            }
            else
            {
                channelMover.Move(assocEntriesArray, finderResult.MovableChannels, entityRetrieverLazy.Value);
            }
        }

        private void ResolveUnPatchableConflict(
            IEnumerable<IAssocEntry> assocEntries,
            IEntityRetriever entityRetriever,
            ConflictingChannelsResult conflictAndFreeChannelPairs)
        {
            var assocsArray = assocEntries.ToArray();
            var decision = decisionController.GetUserDecision();
            // A decision not listed in the switch does nothing, the same as Ignore.
            switch (decision)
            {
                case UserDecision.Remove:
                    // The channel view linked to the first association entry is what the remove
                    // operation receives; with no entries, FirstOrDefault passes null to the
                    // retriever.
                    var timer = entityRetriever?.GetAssociatedEntry(assocsArray.FirstOrDefault(), EntityType.ChannelView);
                    // The retriever also serves as the entry set for the factory, because the
                    // factory takes IEnumerable<IEntry>.
                    createDeviceRepositoryRemoveOperation?.Invoke(entityRetriever).Execute(timer);
                    break;
                case UserDecision.Patch:
                    var conflict = conflictService.Check(conflictAndFreeChannelPairs);
                    if (conflict != null && conflict.IsResolvable)
                    {
                        // Queues the XML file of the one conflicting function for deletion, named
                        // as its Id's UriString followed by ".xml"; a UriString of "fn/17", for
                        // example, gives "fn/17.xml".
                        patchResult.Value.AddEntitiesToDelete(conflict.ConflictedObvobexFunctions.FirstOrDefault()?.Id?.UriString + ".xml");
                        // Moves the movable pairs carried by the conflict result after the
                        // deletion is queued.
                        channelMover.Move(assocsArray, conflict.PatchableChannels, entityRetriever);

                        return;
                    }

                    // Reached when Check returns null or finds two or more distinct functions; the
                    // exception propagates out of MapToFreeChannel.
                    throw new UnpatchableConflictException(Resources.UnpatchableConflict);
                case UserDecision.Ignore:
                    break;
            }
        }

        /// <summary>
        /// Thrown only by the Patch branch; its message is the localized resource string.
        /// </summary>
        public class UnpatchableConflictException : Exception
        {
            public UnpatchableConflictException(string reason)
            : base(reason) { }
        }

        internal class CollisionConflictService : ICollisionConflictService
        {
            /// <summary>
            /// The one-argument constructor keeps the functions as given and leaves
            /// PatchableChannels null. The two-argument one removes duplicates by Id, so a function
            /// reached through several channels, or through both association names, counts once.
            /// </summary>
            internal class Result : IConflict
            {
                public Result(IEnumerable<IServiceObject> conflictedObvobexFunctions)
                {
                    this.ConflictedObvobexFunctions = conflictedObvobexFunctions;
                }

                public Result(IEnumerable<IServiceObject> conflictedObvobexFunctions, IEnumerable<MovableChannel> nonConflictingObvobexFunctions)
                {
                    // Example: channels A and B both linked to function F give [F, F] from
                    // SelectMany, which becomes [F], so IsResolvable is true; links to F and G
                    // stay two entries and make it false.
                    this.ConflictedObvobexFunctions = conflictedObvobexFunctions.DistinctBy(conflictingFunction => conflictingFunction.Id);
                    this.PatchableChannels = nonConflictingObvobexFunctions;
                }

                /// <summary>
                /// With a null ConflictedObvobexFunctions the lifted comparison gives false, so the
                /// conflict counts as unresolvable. Zero or one distinct function counts as
                /// resolvable.
                /// </summary>
                public bool IsResolvable => this.ConflictedObvobexFunctions?.Count() <= 1;

                public IEnumerable<IServiceObject> ConflictedObvobexFunctions { get; }

                public IEnumerable<MovableChannel> PatchableChannels { get; }
            }

            private readonly IRepository repository;

            /// <summary>
            /// The two association names followed from each unresolvable channel to the objects it
            /// conflicts with.
            /// </summary>
            private readonly IEnumerable<QualifiedName> targetNames = new[]
            {
                QualifiedName.FunctionViewsAssignToChannelGroup,
                QualifiedName.FunctionViewsEventFunctionGroup
            };

            public CollisionConflictService([NotNull] IRuntimeScope scope)
            {
                // The repository is resolved once, when the service is built, not lazily.
                this.repository = scope.Resolve<IRepository>();
            }

            public IConflict Check(ConflictingChannelsResult conflictingChannelsResult)
            {
                // Always uses the two-argument constructor, so Check itself never returns null.
                return new Result(
                    conflictingChannelsResult.UnresolvableChannels.SelectMany(this.GetObvobexChannelViews),
                    conflictingChannelsResult.MovableChannels);
            }

            /// <summary>
            /// Looks up the channel model in the repository cache by the entry's entity id and
            /// joins its associated objects for both target names. SelectMany is deferred, so these
            /// lookups run when the result sequence is enumerated.
            /// </summary>
            private IEnumerable<IServiceObject> GetObvobexChannelViews(IXmlEntry conflictingObvobexChannel)
            {
                var channel = this.repository.GetCachedModelById<IServiceObject>(conflictingObvobexChannel.GetEntityId());
                return this.targetNames.SelectMany(name => this.repository.GetAssociatedEntities<IServiceObject>(channel, name));
            }
        }

        internal class ChannelMover : IChannelMover
        {
            private readonly IMoveEntryService moveEntryService;
            private readonly Func<IEnumerable<IEntry>, IMoveChannelService> createMoveService;
            /// <summary>
            /// ChannelMover holds its own lazy handle on the RemoveXml bag, which it passes to
            /// every association update.
            /// </summary>
            private readonly Lazy<IPatchResult> patchResult;

            public ChannelMover(
                IMoveEntryService moveEntryService,
                Func<IEnumerable<IEntry>, IMoveChannelService> createMoveService,
                IPatchResultBag patchResultBag)
            {
                this.moveEntryService = moveEntryService;
                this.createMoveService = createMoveService;
                this.patchResult = new Lazy<IPatchResult>(() => patchResultBag.GetBag(PatchResultBagName.RemoveXml));
            }

            public void Move(IEnumerable<IAssocEntry> associationEntries, MovableChannel conflictAndFreeChannelPair, IEntityRetriever entityRetriever)
            {
                // Takes the first association entry tied to the original channel's entity id. If
                // none matches, the null entry counts as a non-timer association and goes to
                // MoveFunctionChannel.
                var match = associationEntries.FirstOrDefault(assoc => assoc.IsAssociatedWith(conflictAndFreeChannelPair.OriginalChannel.GetEntityId()));
                if (this.IsFunctionTimerAssoc(match))
                {
                    this.MoveFunctionTimerChannel(match, entityRetriever, conflictAndFreeChannelPair.AvailableChannel, conflictAndFreeChannelPair.OriginalChannel);
                }
                else
                {
                    this.MoveFunctionChannel(match, conflictAndFreeChannelPair.AvailableChannel, conflictAndFreeChannelPair.OriginalChannel, entityRetriever);
                }
            }

            public void Move(IEnumerable<IAssocEntry> associationEntries, IEnumerable<MovableChannel> channelPairs, IEntityRetriever entityRetriever)
            {
                // Pairs are moved one after another in sequence order, each against the full set
                // of association entries.
                channelPairs.ForEach(channelPair => this.Move(associationEntries, channelPair, entityRetriever));
            }

            private void MoveFunctionTimerChannel(IAssocEntry assocEntry, IEnumerable<IEntry> deviceEntries, IXmlEntry freeChannel, IXmlEntry conflictingChannel)
            {
                // The five identity values must be read before the move so they can be written
                // back afterwards; reading them after Execute would capture whatever the move
                // wrote.
                var freeChannelEntityName = freeChannel.GetElementValue<string>("EntityName");
                var freeChannelIndex = freeChannel.GetElementValue<string>("Index");
                var freeChannelSmartIndex = freeChannel.GetElementValue<string>("SmartIndex");
                var freeChannelObjectId = freeChannel.GetElementValue<string>("ObjectId");
                var freeChannelUiSortIndex = freeChannel.GetElementValue<string>("UiSortIndex");
                this.createMoveService?.Invoke(deviceEntries).Execute(conflictingChannel, freeChannel);
                // Repoints the association entry at the free channel's URI, passing the shared
                // patch result bag along.
                this.moveEntryService?.UpdateAssociationsToNewTarget(assocEntry, EntityType.Channel, freeChannel?.GetUriString(), deviceEntries, this.patchResult.Value);
                // Restoring overwrites any values the move service or association update placed in
                // these elements, so the free channel keeps its own name, indexes, object id and
                // sort index.
                freeChannel?.SetElementValue("EntityName", freeChannelEntityName);
                freeChannel?.SetElementValue("Index", freeChannelIndex);
                freeChannel?.SetElementValue("SmartIndex", freeChannelSmartIndex);
                freeChannel?.SetElementValue("ObjectId", freeChannelObjectId);
                freeChannel?.SetElementValue("UiSortIndex", freeChannelUiSortIndex);
            }

            private void MoveFunctionChannel(IAssocEntry assocEntry, IXmlEntry freeChannel, IXmlEntry conflictingChannel, IEntityRetriever entityRetriever)
            {
                // Non-timer path: move, retarget the association, then patch the channel view's
                // names instead of restoring channel fields.
                this.createMoveService?.Invoke(entityRetriever).Execute(conflictingChannel, freeChannel);
                this.moveEntryService?.UpdateAssociationsToNewTarget(assocEntry, EntityType.Channel, freeChannel?.GetUriString(), entityRetriever, this.patchResult.Value);
                // The view is fetched after the association update, so it is looked up through the
                // retargeted entry.
                var channelView = entityRetriever?.GetAssociatedEntry(assocEntry, EntityType.ChannelView);
                this.UpdateNames(channelView, conflictingChannel, freeChannel);
            }

            private bool IsFunctionTimerAssoc(IAssocEntry assocEntry)
            {
                // A null entry yields a null Uaid, which never equals the name, so it counts as
                // non-timer.
                return assocEntry?.Uaid == ChannelViewsToFunctionTimerChannels;
            }

            /// <summary>
            /// Replaces every occurrence of the conflicting channel's LogicalName with the free
            /// channel's in the view's LogicalName and ChannelUrn; with "Ch1" and "Ch4", "Lamp Ch1"
            /// becomes "Lamp Ch4". A null channel view leaves nothing changed, while a null
            /// conflicting name makes string.Replace throw.
            /// </summary>
            private void UpdateNames(IXmlEntry channelView, IXmlEntry conflictingChannel, IXmlEntry freeChannel)
            {
                var conflictingChannelLogicalName = conflictingChannel.GetElementValue<string>("LogicalName");
                var freeChannelLogicalName = freeChannel.GetElementValue<string>("LogicalName");
                var channelViewsLogicalName = channelView?.GetElementValue<string>("LogicalName");
                var channelViewsChannelUrn = channelView?.GetElementValue<string>("ChannelUrn");
                channelView?.SetElementValue("LogicalName", channelViewsLogicalName?.Replace(conflictingChannelLogicalName, freeChannelLogicalName));
                channelView?.SetElementValue("ChannelUrn", channelViewsChannelUrn?.Replace(conflictingChannelLogicalName, freeChannelLogicalName));
            }
        }

        /// <summary>
        /// Exposes only the batch Move; the single-pair overload is reachable only on ChannelMover
        /// itself.
        /// </summary>
        internal interface IChannelMover
        {
            void Move(IEnumerable<IAssocEntry> associationEntries, IEnumerable<MovableChannel> channelPairs, IEntityRetriever entityRetriever);
        }

        internal interface ICollisionConflictService
        {
            IConflict Check(ConflictingChannelsResult conflictingChannelsResult);
        }

        /// <summary>
        /// Result of a patch check: whether it may proceed, which functions collide, and which
        /// channel pairs to move.
        /// </summary>
        internal interface IConflict
        {
            bool IsResolvable { get; }
            IEnumerable<IServiceObject> ConflictedObvobexFunctions { get; }
            IEnumerable<MovableChannel> PatchableChannels { get; }
        }
    }
}
