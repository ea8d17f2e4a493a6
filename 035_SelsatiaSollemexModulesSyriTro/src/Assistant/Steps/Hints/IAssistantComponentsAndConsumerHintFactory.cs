/*
 * Shows the components-and-consumer hint and returns an IResult from the configuration step
 * namespace.
 */
using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.Hints
{
    internal interface IAssistantComponentsAndConsumerHintFactory
    {
        IResult ShowHint();
    }
}
