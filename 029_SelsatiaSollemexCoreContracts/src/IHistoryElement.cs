/*
 * Pairs a history key with the localization elements stored for it.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IHistoryElement
    {
        string HistoryKey { get; }

        LocalizationElement[] LocalizationElements { get; }
    }
}
