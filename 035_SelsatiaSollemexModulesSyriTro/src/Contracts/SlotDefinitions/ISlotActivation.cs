using Selsatia.Sollemex.Modules.SyriTro.Contracts.SlotDefinitions;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.SlotDefinitions
{
    /// <summary>
    /// Adds the operation id to the deactivation data.
    /// </summary>
    public interface ISlotActivation
    {
        string ActiveOperationId { get; }
    }
}
