/*
 * Supplies the hint text shown by an assistant sidebar.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.General
{
    public interface IAssistantSidebarHintViewModel
    {
        string HintText { get; }
    }
}
