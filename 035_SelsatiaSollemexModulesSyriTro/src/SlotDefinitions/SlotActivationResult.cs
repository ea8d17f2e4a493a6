using Selsatia.Sollemex.Modules.SyriTro.Contracts.SlotDefinitions;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SyriTro.SlotDefinitions
{
    /// <summary>
    /// Info object of a <see cref="Slot"/> activation or deactivation process.
    /// </summary>
    public class SlotActivationResult : ISlotActivationResult
    {
        /// <see cref="ISlotActivationResult.ActiveSlots"/>
        public IEnumerable<ISlotActivation> ActiveSlots { get; internal set; }

        /// <see cref="ISlotActivationResult.InactiveSlots"/>
        public IEnumerable<ISlotDeactivation> InactiveSlots { get; internal set; }
    }
}
