/*
 * Declares handling of one conflicting key. The alias selects the IResult nested in
 * PrioritizationHandler, not the patcher's IResult.
 */
using IResult = Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData.PrioritizationHandler.IResult;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData
{
    internal interface IPrioritizationHandler
    {
        IResult Execute(IKey conflict);
    }
}
