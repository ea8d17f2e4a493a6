namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashComparison
{
    /// <summary>
    /// Classification of an entity from comparing the last commissioning, the device (gds) and the
    /// planning project (obvobex).
    /// </summary>
    public enum EntityModification
    {
        AddedByGds, // not existing on the device or removed prior to the current commissioning
        DeletedByGds, // delete action executed by gds
        ChangedByGds, // changed by gds, but not changed by obvobex
        ChangeConflict, // changed by obvobex, but also changed by gds
        /// <summary>
        /// Values named Conflict need a decision instead of a silent merge.
        /// </summary>
        GdsDeleteObvobexChangeConflict, // gds deleted entity but obvobex changed it
        ObvobexDeleteGdsChangeConflict, // obvobex deleted entity but gds changed it
        GdsAndObvobexEquallyChanged, // changed by both with same content
        NoGdsModification, // not changed by gds

        AddedByObvobex // added by obvobex
    }
}
