/*
 * Supplies the sidebar hint text. It returns the scene configuration text while the assistant's
 * current step name equals AssistantNames.Steps.SceneConfiguration, and the component
 * configuration text for any other step.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Infrastructure;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.General
{
    public class AssistantSidebarHintViewModel : IAssistantSidebarHintViewModel
    {
        private readonly Lazy<IAssistant> assistant;

        public AssistantSidebarHintViewModel(Lazy<IAssistant> assistant)
        {
            this.assistant = assistant;
        }

        public string HintText
        {
            get
            {
                if (!IsStepSceneConfiguration())
                {
                    return Selsatia.Sollemex.Resources.Resources.AssistantSidebarHintComponentConfigurationText;
                }

                return Selsatia.Sollemex.Resources.Resources.AssistantSidebarHintSceneConfigurationText;
            }
        }

        /// <summary>
        /// The assistant is resolved on the first call. The name comparison is ordinal and
        /// case-sensitive, as string.Equals is by default.
        /// </summary>
        private bool IsStepSceneConfiguration()
        {
            return assistant.Value.CurrentStep.Name.Equals(AssistantNames.Steps.SceneConfiguration);
        }
    }
}
