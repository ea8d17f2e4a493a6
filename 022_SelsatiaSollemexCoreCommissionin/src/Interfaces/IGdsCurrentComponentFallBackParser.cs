namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    /// <summary>
    /// The current component parser used when no versioned parser fits.
    /// </summary>
    internal interface IGdsCurrentComponentFallBackParser : IGdsCurrentComponentResponseParser
    {
    }
}
