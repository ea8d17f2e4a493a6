/*
 * Carries out navigation from the assistant to a given target step.
 */
using Selsatia.Sollemex.Core.Contracts.Assistant;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    public interface IAssistantStepNavigationRequest
    {
        void Execute(IAssistantStep targetStep);
    }
}
