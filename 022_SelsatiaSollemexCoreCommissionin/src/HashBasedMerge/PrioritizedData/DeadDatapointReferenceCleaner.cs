/*
 * After the merge, walks every channel of the two scene-like channel types and removes dead
 * datapoint references through the channel cleanup service. A channel that already has a merge
 * action is cleaned in place in its device copy. If its service version references a newly created
 * function, the device channel first takes the service Configuration. A channel with no merge
 * action has its service version cleaned instead. When that cleaning changed something, the
 * service version is transferred into the device document and registered as RetainDevice. Each
 * change is written through the device repository.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData
{
    using System.Collections.Generic;
    using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.CleanUp.Scenes;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Import;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Interfaces;

    /// <summary>
    /// Cleans up dead datapoint scene references after merge
    /// </summary>
    internal class DeadDatapointReferenceCleaner : IDeadDatapointReferenceCleaner
    {
        /// <summary>
        /// Given to Transfer as the only selector, the document root.
        /// </summary>
        private const string RootSelector = "/";

        /// <summary>
        /// Channel type URNs processed by Execute; both also get Configuration as
        /// service-prioritized data in PrioritizedXPathService.
        /// </summary>
        private static readonly IEnumerable<string> Urns = new[]
        {
            "de.selsatia.schema.channels.SceneSet",
            "de.selsatia.schema.channels.SwitchTimeSet",
        };

        private readonly ISceneChannelCleanupService channelCleanupService;
        private readonly IDatapointReferenceFunctionChangeDetector changeDetector;
        private readonly IEntityRetriever retriever;
        private readonly IMergeActionList mergeActionList;
        private readonly IEntries obvobexEntries;
        private readonly IDeviceRepository deviceRepository;
        private readonly IXmlContentTransfer transferService;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeadDatapointReferenceCleaner" /> class.
        /// </summary>
        /// <param name="channelCleanupService">Channel cleanup service</param>
        /// <param name="scope">Runtime scope</param>
        /// <param name="changeDetector">Function change detector service which detops random generated function changes after hashbasedmerge</param>
        /// <param name="transferService">Transfer service</param>
        public DeadDatapointReferenceCleaner(
            ISceneChannelCleanupService channelCleanupService,
            IRuntimeScope scope,
            IDatapointReferenceFunctionChangeDetector changeDetector,
            IXmlContentTransfer transferService)
        {
            this.channelCleanupService = channelCleanupService;
            this.changeDetector = changeDetector;
            this.transferService = transferService;
            this.retriever = scope.Resolve<IEntityRetriever>();
            // The resolved read-only list is cast to the writable list so that
            // CleanupAndAddToMerge can Add to it; the cast throws if the instance does not
            // implement IMergeActionList.
            this.mergeActionList = (IMergeActionList)scope.Resolve<IMergeActionReadonlyList>();
            // If the entries service resolves to null, this field is null, both lookups yield null
            // and the service-side paths are skipped.
            this.obvobexEntries = scope.Resolve<IEntriesService>()?.FromService;
            this.deviceRepository = scope.Resolve<IDeviceRepository>();
        }

        /// <summary>
        /// Executes the clean up
        /// </summary>
        public void Execute()
        {
            foreach (var channelUrn in Urns)
            {
                // Each channel is processed on its own; a channel's handling does not depend on
                // any other channel.
                this.retriever.GetChannels(channelUrn).ForEach(this.CleanupAndAddToMerge);
            }
        }

        private void CleanupAndAddToMerge(IXmlEntry channel)
        {
            // A non-null indexer result means the merge already holds an action for this channel.
            if (this.mergeActionList[channel.Key] != null)
            {
                var obvobexChannel = (IXmlEntry)this.obvobexEntries?.GetBy(channel.Key);

                // A referenced function that the lifetime service reports as new means the device
                // references are stale, so the service configuration wins.
                if (obvobexChannel != null && this.changeDetector.ReferencedFunctionReplacedByObvobex(obvobexChannel))
                {
                    // The Configuration node is swapped before cleaning, so cleaning runs on the
                    // service configuration. The update is written regardless of Clean's result,
                    // and the return skips the second Clean below.
                    channel.ReplaceNode("Configuration", obvobexChannel.GetNode("Configuration"));
                    this.channelCleanupService.Clean(channel);

                    this.deviceRepository.Update(channel.Key, channel.GetDocument());
                    return;
                }

                // Clean reports whether it changed the channel; the repository is written only
                // when it did.
                var changed = this.channelCleanupService.Clean(channel);

                if (changed)
                {
                    this.deviceRepository.Update(channel.Key, channel.GetDocument());
                }
            }
            else
            {
                var obvobexEntry = (IXmlEntry)this.obvobexEntries?.GetBy(channel.Key);

                if (obvobexEntry != null)
                {
                    // Here the service copy is cleaned, not the device channel.
                    var changed = this.channelCleanupService.Clean(obvobexEntry);

                    if (changed)
                    {
                        this.transferService.Transfer(obvobexEntry.GetDocument(), channel.GetDocument(), new[] { RootSelector });
                        this.deviceRepository.Update(channel.Key, channel.GetDocument());
                        // Only reached when cleaning changed the service copy; this adds a merge
                        // action for a key that had none.
                        this.mergeActionList.Add(channel.Key, ActionType.RetainDevice);
                    }
                }
            }
        }
    }
}
