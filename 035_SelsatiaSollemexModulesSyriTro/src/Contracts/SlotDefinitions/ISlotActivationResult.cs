using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.SlotDefinitions
{
    /// <summary>
    /// Info object of a <see cref="Slot"/> activation or deactivation process.
    /// </summary>
    public interface ISlotActivationResult
    {
        IEnumerable<ISlotActivation> ActiveSlots { get; }
        IEnumerable<ISlotDeactivation> InactiveSlots { get; }
    }
}
