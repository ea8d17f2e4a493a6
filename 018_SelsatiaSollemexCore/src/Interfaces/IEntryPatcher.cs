/*
 * Adjusts a device's entries to match the current template.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Interfaces
{
    internal interface IEntryPatcher
    {
        void AdjustToCurrentTemplate(IEntries deviceEntries);
    }
}
