/*
 * Declares mapping a set of detected changes to one value of the patcher's nested action enum.
 */
using static Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData.PrioritizedDataPatcher;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData
{
    internal interface IActionFactory
    {
        ActionEnum Create(IResult changes);
    }
}
