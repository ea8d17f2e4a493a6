/*
 * Read-only status of a firmware update: full and short messages, hint, details, error flag.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IFirmwareUpdateStatus
    {
        string Message { get; }
        string Hint { get; }
        string Details { get; }
        string ShortMessage { get; }
        bool HasError { get; }
    }
}
