/*
 * Transfers activation settings between the datapoints of two channels. The datapoints of a
 * channel are the device entries whose parent id equals the channel's entity id. For each
 * datapoint of the conflicting channel, the one under the free channel with the same Index
 * receives its Visible and Enabled values. The free datapoint is then marked for update and the
 * conflicting one's merge action for ignoring. Both marks go to the device hashing patch result
 * current at the call.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.Function;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function
{
    internal class MoveDataPointService : IMoveDatapointService
    {
        private readonly IEnumerable<IEntry> deviceEntries;
        private readonly IPatchResultBag patchResultBag;

        public MoveDataPointService(IEnumerable<IEntry> deviceEntries, IPatchResultBag patchResultBag)
        {
            // The sequence is stored as given and enumerated again on every lookup, so each
            // conflicting datapoint rescans all the entries.
            this.deviceEntries = deviceEntries;
            this.patchResultBag = patchResultBag;
        }

        public void CopyConfigurationToTarget(IXmlEntry conflictingChannel, IXmlEntry freeChannel)
        {
            IPatchResult patchResult = patchResultBag.GetBag(PatchResultBagName.DeviceHashingMergeRules);
            IEnumerable<IXmlEntry> conflictingDatapoints = GetDatapointsFrom(conflictingChannel);

            foreach (IXmlEntry conflictingDatapoint in conflictingDatapoints)
            {
                // Datapoints are matched by their Index value. A conflicting datapoint whose index
                // has no counterpart gives null and is skipped.
                IXmlEntry freeDatapoint = GetCorrespondingDatapoint(freeChannel, conflictingDatapoint);
                if (freeDatapoint == null)
                {
                    continue;
                }

                TransferActivationStatus(conflictingDatapoint, freeDatapoint);

                patchResult.AddEntitiesToUpdate(freeDatapoint.FileName);
                patchResult.AddMergeActionsToIgnore(conflictingDatapoint.FileName);
            }
        }

        private void TransferActivationStatus(IXmlEntry source, IXmlEntry target)
        {
            // Only Visible and Enabled are carried over, and both are read and written as strings.
            target.SetElementValue("Visible", source.GetElementValue<string>("Visible"));
            target.SetElementValue("Enabled", source.GetElementValue<string>("Enabled"));
        }

        private IXmlEntry GetCorrespondingDatapoint(IXmlEntry channel, IXmlEntry dataPoint)
        {
            // Indexes are compared as plain strings, so "01" does not match "1". If several
            // datapoints share an index, the first one wins.
            var index = dataPoint.GetElementValue<string>("Index");
            return GetDatapointsFrom(channel)
                .FirstOrDefault(dp => dp.GetElementValue<string>("Index") == index);
        }

        private IEnumerable<IXmlEntry> GetDatapointsFrom(IXmlEntry channel)
        {
            // A datapoint belongs to a channel when its parent id equals the channel's entity id.
            return deviceEntries
                  .OfType<IXmlEntry>()
                  .Where(xmlEntry => channel.GetEntityId() == xmlEntry.GetParentId());
        }
    }
}
