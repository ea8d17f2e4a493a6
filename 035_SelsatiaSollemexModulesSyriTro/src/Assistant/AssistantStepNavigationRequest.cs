/*
 * Shows the first step, in assistant order, that is either not completed or carries the target's
 * name, so navigation cannot skip past an unfinished step.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    using Selsatia.Sollemex.Core.Contracts.Assistant;

    internal class AssistantStepNavigationRequest : IAssistantStepNavigationRequest
    {
        private readonly IAssistant assistant;

        public AssistantStepNavigationRequest(IAssistant assistant)
        {
            this.assistant = assistant;
        }

        public void Execute(IAssistantStep targetStep)
        {
            foreach (var step in this.assistant.Steps)
            {
                // Example: steps A done, B open, C the target. B is shown, not C. Names are
                // compared with ordinal string equality, and if no step matches, nothing is shown.
                if (!step.IsCompleted || step.Name.Equals(targetStep.Name))
                {
                    step.Show();
                    break;
                }
            }
        }
    }
}
