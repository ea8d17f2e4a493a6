namespace Selsatia.Sollemex.Universal.Converter
{
    /// <summary>
    /// Slot converter that inverts a boolean property before it is mapped to its slot. Only named
    /// in the models' SlotConverter attributes.
    /// </summary>
    public class ReverseBooleanConverter
    {
    }
}
