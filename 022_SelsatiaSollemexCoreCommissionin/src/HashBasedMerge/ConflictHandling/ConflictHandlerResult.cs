/*
 * Turns a user decision into two flags: OverwriteDevice only for KeepObvobex, CancelCommissioning
 * only for Cancel; any other decision leaves both false, and omitting the argument means
 * KeepObvobex.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ConflictHandling
{
    internal class ConflictHandlerResult : IConflictHandlerResult
    {
        public ConflictHandlerResult(UserDecision userDecision = UserDecision.KeepObvobex)
        {
            OverwriteDevice = userDecision == UserDecision.KeepObvobex;
            CancelCommissioning = userDecision == UserDecision.Cancel;
        }

        public bool OverwriteDevice { get; }

        public bool CancelCommissioning { get; }
    }
}
