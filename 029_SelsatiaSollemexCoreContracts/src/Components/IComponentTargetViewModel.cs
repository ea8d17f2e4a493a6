/*
 * Display name and tooltip for one component target in a sidebar.
 */
namespace Selsatia.Sollemex.Core.Contracts.Components
{
    public interface IComponentTargetViewModel
    {
        string Name { get; }
        string ToolTip { get; }
    }
}
