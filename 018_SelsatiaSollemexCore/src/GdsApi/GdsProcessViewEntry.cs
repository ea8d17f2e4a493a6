/*
 * Holds one process view entry: its id, URN, state and value state. Outside code can read them,
 * and only this assembly writes them.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

namespace Selsatia.Sollemex.Core.GdsApi
{
    public class GdsProcessViewEntry : IGdsProcessViewEntry
    {
        public int Id { get; internal set; }

        public string Urn { get; internal set; }

        public string State { get; internal set; }

        public string ValueState { get; internal set; }
    }
}
