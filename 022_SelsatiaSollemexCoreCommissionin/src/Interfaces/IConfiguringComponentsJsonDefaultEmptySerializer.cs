namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    /// <summary>
    /// The serializer used when no versioned serializer fits.
    /// </summary>
    internal interface IConfiguringComponentsJsonDefaultEmptySerializer : IConfiguringComponentsJsonSerializer
    {
    }
}
