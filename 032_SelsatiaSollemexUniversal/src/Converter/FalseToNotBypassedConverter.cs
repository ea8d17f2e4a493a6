namespace Selsatia.Sollemex.Universal.Converter
{
    /// <summary>
    /// Slot converter that maps an (inverted) boolean to the "bypassed" slot state. Only named in
    /// the models' SlotConverter attributes.
    /// </summary>
    public class FalseToNotBypassedConverter
    {
    }
}
