using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.SlotDefinitions;

namespace Selsatia.Sollemex.Modules.SyriTro.SlotDefinitions
{
    /// <summary>
    /// Info object of a Slot's deactivation.
    /// </summary>
    public class SlotDeactivation : ISlotDeactivation
    {
        /// <see cref="ISlotDeactivation.Slot"/>
        public ISlotModelBase Slot { get; internal set; }
        /// <see cref="ISlotDeactivation.InactiveOperationIds"/>
        public string[] InactiveOperationIds { get; internal set; }
    }
}
