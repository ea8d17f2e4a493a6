using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// Builds the history key and localized values for a named entity.
    /// </summary>
    public interface IMultiBindingHistoryKeyHandler
    {
        /// <exception cref="System.ArgumentOutOfRangeException">Argument out of range exception may occur if the locale passed is not a valid locale.</exception>
        /// <exception cref="System.ArgumentException">DisplayName text and locale parameters may not be null, and locale must be a valid locale.</exception>
        IHistoryElement GetHistoryKeyAndValues(INamedEntity namedEntity, object commandParameter, string defaultHistoryKey);
    }
}
