/*
 * A slot deactivation that also carries the active operation id, which only this assembly can set.
 */
using Selsatia.Sollemex.Modules.SyriTro.Contracts.SlotDefinitions;

namespace Selsatia.Sollemex.Modules.SyriTro.SlotDefinitions
{
    public class SlotActivation : SlotDeactivation, ISlotActivation
    {
        public string ActiveOperationId { get; internal set; }
    }
}
