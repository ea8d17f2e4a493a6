/*
 * Runs the next-component action through one parameterless Execute call.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration
{
    internal interface INextComponentHandler
    {
        void Execute();
    }
}
