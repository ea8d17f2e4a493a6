/*
 * Declares a rule that runs without inputs and returns an association rule result.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.AssociationComparison
{
    internal interface IAssociationRule
    {
        IAssociationRuleResult Execute();
    }
}
