/*
 * A Prism pub-sub event whose payload is the assistant step to show.
 */
using Prism.Events;

namespace Selsatia.Sollemex.Core.Contracts.Assistant
{
    public class ShowAssistantStepEvent : PubSubEvent<IAssistantStep>
    {
        public ShowAssistantStepEvent()
        {
        }
    }
}
