/*
 * Moves a conflicting channel onto a free channel. It clones the conflicting channel's content
 * into the free channel's entry. In the device hashing patch result, it marks the conflicting
 * channel's merge action to be ignored and the free channel to be updated. The datapoint service
 * then carries over per-datapoint settings, and the move is logged. That datapoint service is
 * built once in the constructor from the device entries through the supplied factory.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.Function;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function
{
    internal class MoveChannelService : IMoveChannelService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(MoveChannelService));
        private readonly IPatchResultBag patchResultBag;
        private readonly IMoveDatapointService moveDatapointService;

        public MoveChannelService(IEnumerable<IEntry> deviceEntries, Func<IEnumerable<IEntry>, IMoveDatapointService> createMoveDatapointService, IPatchResultBag patchResultBag)
        {
            this.patchResultBag = patchResultBag;
            // A null factory leaves no datapoint service, and Execute then skips the datapoint
            // step.
            moveDatapointService = createMoveDatapointService?.Invoke(deviceEntries);
        }
        public void Execute(IXmlEntry conflictingChannel, IXmlEntry freeChannel)
        {
            // The bag is fetched on every call, so each move records into whatever device hashing
            // bag the bag store returns at that time.
            IPatchResult patchResult = patchResultBag.GetBag(PatchResultBagName.DeviceHashingMergeRules);
            CopyContentToTarget(conflictingChannel, freeChannel);
            patchResult.AddMergeActionsToIgnore(conflictingChannel.FileName);
            patchResult.AddEntitiesToUpdate(freeChannel.FileName);
            // Datapoint settings are copied after the channel content has been cloned.
            moveDatapointService?.CopyConfigurationToTarget(conflictingChannel, freeChannel);

            Log.Debug($@"HASHING: {conflictingChannel} was moved to {freeChannel}");
        }

        private void CopyContentToTarget(IXmlEntry conflictingChannel, IXmlEntry freeChannel)
        {
            freeChannel.CloneContentFrom(conflictingChannel);
        }
    }
}
