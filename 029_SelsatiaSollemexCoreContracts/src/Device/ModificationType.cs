/*
 * Kinds of change to entities and associations: add, update, merge, ignore, delete and move.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public enum ModificationType
    {
        AddAssoc,
        UpdateEntity,
        MergeEntity,
        IgnoreEntity,
        DeleteAssoc,
        DeleteEntity,
        Move
    }
}
