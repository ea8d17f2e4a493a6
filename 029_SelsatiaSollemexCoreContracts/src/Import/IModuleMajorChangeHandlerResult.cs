/*
 * Outcome of major-change handling: a success flag and a message.
 */
namespace Selsatia.Sollemex.Core.Contracts.Import
{
    public interface IModuleMajorChangeHandlerResult
    {
        bool Success { get; }

        string Message { get; }
    }
}
