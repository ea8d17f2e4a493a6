/*
 * Returns the commissioning progress provider for a device id, creating one when needed.
 */
using Selsatia.Sollemex.Core.Commissioning.Interfaces;

namespace Selsatia.Sollemex.Core.Commissioning.ViewModels.ProgressGroups
{
    internal interface ICommissioningProgressProviderFactory
    {
        ICommissioningProgressProvider GetOrCreate(string deviceId);
    }
}
