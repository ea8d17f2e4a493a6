/*
 * Creates progress groups from either group enum; configuring groups also take component
 * sub-states, and internal progress display defaults to off.
 */
namespace Selsatia.Sollemex.Core.Commissioning.ViewModels.ProgressGroups
{
    internal interface IProgressGroupFactory
    {
        IProgressGroup Create(CommissioningProgressGroupEnum groupName, bool showInternalProgress = false);
        IProgressGroup Create(ConfiguringProgressGroupEnum groupName, string[] componentSubStates, bool showInternalProgress = false);
    }
}
