/*
 * Holds flags for whether a datapoint supports read, write and event operations; only this
 * assembly sets them.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi;

namespace Selsatia.Sollemex.Core.GdsApi
{
    public class GdsDatapointOperations : IGdsDatapointOperations
    {
        public bool Read { get; internal set; }

        public bool Write { get; internal set; }

        public bool Event { get; internal set; }
    }
}
