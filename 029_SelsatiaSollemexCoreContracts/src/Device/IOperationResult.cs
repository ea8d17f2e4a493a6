/*
 * Outcome of an operation: error and success flags, a message and user cancellation.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IOperationResult
    {
        bool Error { get; }
        string Message { get; }
        bool IsUserCancelled { get; }
        bool Success { get; }
    }
}
