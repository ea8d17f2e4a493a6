/*
 * Declares a public, parameterless cleanup step for channel scenes that returns nothing.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.CleanUp.FunctionScenes
{
    public interface IChannelSceneCleanupService
    {
        void Execute();
    }
}
