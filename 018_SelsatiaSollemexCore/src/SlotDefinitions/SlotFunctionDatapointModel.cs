/*
 * A name pair whose setters are internal, so only this assembly fills it.
 */
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;

namespace Selsatia.Sollemex.Core.SlotDefinitions
{
    public class SlotFunctionDatapointModel : ISlotFunctionDatapointModel
    {
        public string SourceName { get; internal set; }

        public string TargetName { get; internal set; }
    }
}
