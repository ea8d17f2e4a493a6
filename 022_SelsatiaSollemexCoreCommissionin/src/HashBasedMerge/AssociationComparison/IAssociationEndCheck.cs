/*
 * Declares a single Execute step with no inputs and no return value.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.AssociationComparison
{
    internal interface IAssociationEndCheck
    {
        void Execute();
    }
}
