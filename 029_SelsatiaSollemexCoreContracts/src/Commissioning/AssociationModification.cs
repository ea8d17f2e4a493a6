/*
 * Result for each association of the three-way comparison: who added or deleted it.
 */
namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public enum AssociationModification
    {
        DeletedByGds,
        DeletedByObvobex,
        EquallyDeleted,
        EquallyAdded,
        AddedByGds,
        AddedByObvobex
    }
}
