/*
 * Reports the outcome of a connection attempt as a success flag, a cancellation flag and a reason
 * text.
 */
namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface
{
    public interface IConnectionResult
    {
        bool Success { get; }

        bool Cancelled { get; }

        string Reason { get; }
    }
}
