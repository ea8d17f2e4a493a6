/*
 * Declares handling of an association rule result that holds conflicting associations.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.AssociationComparison
{
    internal interface IAssociationConflictHandler
    {
        void Execute(IAssociationRuleResult resultConflictingAssociations);
    }
}
