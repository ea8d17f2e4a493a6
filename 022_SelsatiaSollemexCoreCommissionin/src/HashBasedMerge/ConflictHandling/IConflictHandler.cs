/*
 * Declares a prompt to the user based on the patching step result, returning the user's decision.
 */
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.Patching;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ConflictHandling
{
    internal interface IConflictHandler
    {
        IConflictHandlerResult AskUser(IProjectPatchingStepResult secondStageComparisonResult);
    }
}
