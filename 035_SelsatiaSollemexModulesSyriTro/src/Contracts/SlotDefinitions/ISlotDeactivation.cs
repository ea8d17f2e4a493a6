using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.SlotDefinitions
{
    /// <summary>
    /// Info object of a Slot's deactivation.
    /// </summary>
    public interface ISlotDeactivation
    {
        ISlotModelBase Slot { get; }
        string[] InactiveOperationIds { get; }
    }
}
