/*
 * Shows an assistant step by asking the navigation performer to navigate to the given view name
 * inside the region named AssistantMiddleRegion.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    using Selsatia.Sollemex.Core.Contracts.Navigation;

    public class AssistantStepLoader : IAssistantStepLoader
    {
        private readonly INavigationRequestPerformer navigator;

        public AssistantStepLoader(INavigationRequestPerformer navigator)
        {
            this.navigator = navigator;
        }

        public void Show(string viewName)
        {
            this.navigator.PerformNavigationWithParameters(viewName, "AssistantMiddleRegion");
        }
    }
}
