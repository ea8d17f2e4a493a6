namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    /// <summary>
    /// The components state parser used when no versioned parser fits.
    /// </summary>
    internal interface IGdsComponentsStateResponseParserFallbackParser : IGdsComponentsStateResponseParser
    {
    }
}
