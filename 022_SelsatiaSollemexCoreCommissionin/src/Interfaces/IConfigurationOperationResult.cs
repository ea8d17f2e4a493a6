/*
 * Shared result shape: one overall Status plus an observable collection of individual results.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    public interface IConfigurationOperationResult
    {
        IResult Status { get; }
        IObservableCollection<IResult> Results { get; }
    }
}
