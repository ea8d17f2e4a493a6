/*
 * Lists the kinds of action a merge action can perform, read through IMergeAction.ActionType.
 */
namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public enum ActionType
    {
        DeleteAssoc,
        DeleteEntity,
        AddEntity,
        AddAssoc,
        Update,
        UpdateBin,
        None,
        UpdateMarkerNothing,
        Noop,
        Patch,
        RetainDevice
    }
}
