namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    /// <summary>
    /// The commissioning operation that downloads the project to the device.
    /// </summary>
    public interface IDownloadCommissioningOperation : ICommissioningOperation
    {
    }
}
