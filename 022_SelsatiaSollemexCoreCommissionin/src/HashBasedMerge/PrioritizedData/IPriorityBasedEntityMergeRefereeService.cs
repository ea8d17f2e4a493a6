/*
 * Public contract with a single parameterless Execute that returns nothing.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData
{
    public interface IPriorityBasedEntityMergeRefereeService
    {
        void Execute();
    }
}
