namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
    /// <summary>
    /// Selects a structure item when a member of its group is selected.
    /// </summary>
    public interface IAttachIsSelectedReceiver
    {
    }
}
