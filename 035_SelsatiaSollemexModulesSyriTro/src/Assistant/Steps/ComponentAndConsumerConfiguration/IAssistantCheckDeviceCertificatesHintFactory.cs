/*
 * Shows the device certificate hint and returns its IResult.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration
{
    internal interface IAssistantCheckDeviceCertificatesHintFactory
    {
        IResult ShowHint();
    }
}
