/*
 * Shows an assistant step by the name of its view.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    public interface IAssistantStepLoader
    {
        void Show(string viewName);
    }
}
