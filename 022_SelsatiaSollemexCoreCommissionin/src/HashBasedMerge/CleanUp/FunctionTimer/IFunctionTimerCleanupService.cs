/*
 * Declares a parameterless cleanup step for function timers that returns nothing.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.CleanUp.FunctionTimer
{
    internal interface IFunctionTimerCleanupService
    {
        void Execute();
    }
}
