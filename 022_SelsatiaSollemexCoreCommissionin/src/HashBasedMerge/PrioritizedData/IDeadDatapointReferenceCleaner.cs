/*
 * Declares a parameterless cleanup step for dead datapoint references.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData
{
    public interface IDeadDatapointReferenceCleaner
    {
        void Execute();
    }
}
