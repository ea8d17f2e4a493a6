/*
 * Turns the change flags of a prioritized data comparison into the set of patch actions to
 * perform, asking the decision controller only when user data is in conflict. Each flag is toggled
 * at most once on any path, starting from None.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData
{
    internal class ActionFactory : IActionFactory
    {
        private readonly IDecisionController decisionController;

        public ActionFactory(IDecisionController decisionController)
        {
            this.decisionController = decisionController;
        }

        public PrioritizedDataPatcher.ActionEnum Create(PrioritizedDataPatcher.IResult changes)
        {
            var result = PrioritizedDataPatcher.ActionEnum.None;

            if (changes.UserDataConflict)
            {
                // With a conflict and any decision other than KeepDevice, user data is not
                // replaced and the conflict is not removed, so the result holds only
                // ReplaceObvobexSystemData plus any prioritized data flags.
                if (decisionController.GetUserDecision() == UserDecision.KeepDevice)
                {
                    result ^= PrioritizedDataPatcher.ActionEnum.ReplaceUserData;
                    result ^= PrioritizedDataPatcher.ActionEnum.RemoveConflict;
                }
            }
            else
            {
                if (changes.ObvobexUserDataChange)
                {
                    result ^= PrioritizedDataPatcher.ActionEnum.ReplaceUserData;
                }

                result ^= PrioritizedDataPatcher.ActionEnum.RemoveConflict;
            }

            // System data is replaced on every path.
            result ^= PrioritizedDataPatcher.ActionEnum.ReplaceObvobexSystemData;

            if (changes.ObvobexPrioritizedDataChangeOnObvobexSide)
            {
                result ^= PrioritizedDataPatcher.ActionEnum.ReplaceObvobexPrioritizedData;
            }

            // Gds prioritized data is replaced only when it changed on the Obvobex side and not
            // also on the Gds side.
            if (changes.GdsPrioritizedDataChangeOnObvobexSide && !changes.GdsPrioritizedDataChangeOnGdsSide)
            {
                result ^= PrioritizedDataPatcher.ActionEnum.ReplaceGdsPrioritizedData;
            }

            return result;
        }
    }
}
