/*
 * Declares a single Check step with no inputs and no return value.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.AssociationComparison
{
    internal interface IAssociationConflictService
    {
        void Check();
    }
}
