/*
 * Walks every FunctionScene and FunctionTimer channel and, for each one whose merge action is
 * Update, lets the datapoint reference cleanup strip references that will not survive the merge. A
 * channel that lost any reference is written back to the device repository with its edited
 * content.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.CleanUp.FunctionScenes
{
    using Selsatia.Sollemex.Core.Commissioning;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Import;
    using Selsatia.Sollemex.Universal.Interfaces;

    internal class ChannelSceneCleanupService : IChannelSceneCleanupService
    {
        private static readonly string[] RelevantUrls =
        {
            "de.selsatia.schema.channels.FunctionScene",
            "de.selsatia.schema.channels.FunctionTimer"
        };

        private readonly IEntityRetriever retriever;
        private readonly IMergeActionReadonlyList mergeActions;
        private readonly IDatapointRefCleanupService datapointRefCleanupService;
        private readonly IDeviceRepository deviceRepository;

        public ChannelSceneCleanupService(
            IRuntimeScope scope,
            IDatapointRefCleanupService datapointRefCleanupService)
        {
            this.datapointRefCleanupService = datapointRefCleanupService;
            
            this.retriever = scope.Resolve<IEntityRetriever>();
            this.mergeActions = scope.Resolve<IMergeActionReadonlyList>();
            this.deviceRepository = scope.Resolve<IDeviceRepository>();
        }

        public void Execute()
        {
            foreach (var url in RelevantUrls)
            {
                foreach (IXmlEntry channel in this.retriever.GetChannels(url))
                {
                    var mergeAction = this.mergeActions[channel.Key];
                    
                   // The && short-circuits, so a channel with no action (ActionType null) or a
                   // non-Update action is never passed to the cleanup and stays untouched.
                   if (mergeAction?.ActionType == ActionType.Update &&
                        this.datapointRefCleanupService.Execute(channel))
                    {
                        // The write-back happens only when something was removed, so unchanged
                        // channels cause no update.
                        this.deviceRepository.Update(channel.Key, channel.Content);
                    }
                }
            }
        }
    }
}
