/*
 * Outcome returned by the hint dialogs and by ShowCanLeaveDialog, carrying a single Leave flag.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration
{
    internal interface IResult
    {
        bool Leave { get; }
    }
}
