/*
 * Decides how commissioning proceeds after the second patching stage: the user is asked only when
 * that stage reports conflicts, otherwise the outcome defaults to KeepObvobex, which
 * ConflictHandlerResult turns into overwriting the device.
 */
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.Patching;

using Selsatia.Sollemex.Core.Contracts.Commissioning;

using Selsatia.Sollemex.Universal.Logging;
using log4net;
using System;


namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ConflictHandling
{
    internal class ConflictHandler : IConflictHandler
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ConflictHandler));
        private readonly IDecisionController decisionController;

        public ConflictHandler(IDecisionController decisionController)
        {
            this.decisionController = decisionController;
        }

        public IConflictHandlerResult AskUser(IProjectPatchingStepResult secondStageComparisonResult)
        {
            Log.Debug($"HASHING: {nameof(AskUser)} {DateTime.Now}");

            if (secondStageComparisonResult.AnyConflicts())
            {
                // Whatever the decision controller returns is passed on unchanged; a decision
                // other than KeepObvobex or Cancel sets neither result flag.
                return new ConflictHandlerResult(decisionController.GetUserDecision());
            }
            else
            {
                return new ConflictHandlerResult(UserDecision.KeepObvobex);
            }
        }
    }
}
