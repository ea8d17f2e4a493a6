namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    /// <summary>
    /// The commissioning operation that commissions a device without a full project download.
    /// </summary>
    public interface INoDownloadCommissioningOperation : ICommissioningOperation
    {
    }
}
