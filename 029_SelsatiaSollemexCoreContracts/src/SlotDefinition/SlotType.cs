namespace Selsatia.Sollemex.Core.Contracts.SlotDefinition
{
    /// <summary>
    /// Kind of value a slot takes: a simple value or a complex one.
    /// </summary>
    public enum SlotType
    {
        Simple,
        Complex
    }
}
