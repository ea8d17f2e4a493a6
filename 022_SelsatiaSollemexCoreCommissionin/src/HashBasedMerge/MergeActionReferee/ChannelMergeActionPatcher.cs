/*
 * Edits the shared merge action list for one channel and all data points under it. One path drops
 * any pending actions for those keys. The other path forces each key to a plain Update action.
 * Data points are handled first and the channel key last.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using log4net;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

#pragma warning disable 1591

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.MergeActionReferee
{
    internal class ChannelMergeActionPatcher : IChannelMergeActionPatcher
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ChannelMergeActionPatcher));
        private readonly IMergeActionList    mergeActions;
        private readonly IRepository       deviceRepository;

        /// <summary>
        /// The read-only list resolved from the scope must also implement IMergeActionList.
        /// Otherwise the `as` cast leaves mergeActions null and every patch call throws.
        /// </summary>
        public ChannelMergeActionPatcher(IRuntimeScope scope)
        {
            this.mergeActions = scope.Resolve<IMergeActionReadonlyList>() as IMergeActionList;
            this.deviceRepository = scope.Resolve<IRepository>();
        }

        public void TakeServiceEntities(IChannelModel channel)
        {
            // Removes pending actions for every data point, then for the channel itself. No new
            // action is added for any of these keys.
            GetDataPointsFrom(channel)
                .ForEach(dataPoint => RemoveAction(KeyFactory.CreateEntityKey(dataPoint.Id)));

            RemoveAction(KeyFactory.CreateEntityKey(channel.Id));
        }

        public void TakeDeviceEntities(IChannelModel channel)
        {
            // Every data point key and the channel key end up with an Update action, whatever
            // action was pending for them before.
            GetDataPointsFrom(channel)
                .ForEach(dataPoint => ReplaceByNonConflictUpdateAction(KeyFactory.CreateEntityKey(dataPoint.Id)));

            ReplaceByNonConflictUpdateAction(KeyFactory.CreateEntityKey(channel.Id));
        }

        private IEnumerable<IServiceObject> GetDataPointsFrom(IChannelModel channel)
        {
            // Reloads the channel from the repository cache by its id and reads its children
            // through the HasDataPoints association. The data points therefore come from the
            // cached model, not from the passed instance.
            var channelModel = deviceRepository.GetCachedModelById<IChannelModel>(channel.Id.Id);
            return deviceRepository.GetChildCollection<IServiceObject>(channelModel, QualifiedName.HasDataPoints);
        }

        private void ReplaceByNonConflictUpdateAction(IKey actionId)
        {
            // The old action is removed first, so the Update replaces whatever was there instead
            // of being added alongside it.
            mergeActions.RemoveKey(actionId);
            mergeActions.Add(actionId, ActionType.Update);
        }

        private void RemoveAction(IKey actionId)
        {
            // RemoveKey reports whether anything was removed; only actual removals are logged.
            if (mergeActions.RemoveKey(actionId)) Log.Debug($"HASHING: removed {actionId}");
        }
    }
}
