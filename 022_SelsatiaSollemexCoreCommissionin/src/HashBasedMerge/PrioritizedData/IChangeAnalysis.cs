/*
 * Declares a per-key change analysis. The alias selects the patcher's nested IResult, not the one
 * nested in PrioritizationHandler.
 */
using IResult = Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData.PrioritizedDataPatcher.IResult;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData
{
    internal interface IChangeAnalysis
    {
        IResult GetChanges(IKey key);
    }
}
