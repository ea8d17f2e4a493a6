namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.SlotDefinitions
{
    /// <summary>
    /// Info object of a slot's activation: its deactivation data and the active operation id.
    /// </summary>
    public interface ISlotActivation : ISlotDeactivation
    {
        string ActiveOperationId { get; }
    }
}
