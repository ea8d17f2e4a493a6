/*
 * Upload progress given as bytes sent so far out of the total bytes.
 */
namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IUploadProgressEventArgs
    {
        long BytesSent { get; }
        long TotalBytes { get; }
    }
}
