/*
 * Declares one call, without arguments, that removes deleted associations.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.AssociationComparison
{
    internal interface IAssociationFilterService
    {
        void RemoveDeletedAssocs();
    }
}
