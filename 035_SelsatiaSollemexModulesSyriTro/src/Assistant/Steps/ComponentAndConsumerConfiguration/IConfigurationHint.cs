/*
 * Asks whether the current step may be left and returns an IResult.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration
{
    internal interface IConfigurationHint
    {
        IResult ShowCanLeaveDialog();
    }
}
