/*
 * Contract for an operation that unpairs a device, reports progress through IProgress, and returns
 * the HTTP client result.
 */
namespace Selsatia.Sollemex.Modules.Commissioning.Interfaces
{
    #region Using Directives

    using System.Threading.Tasks;

    using Universal.Http;
    using Universal.Interfaces.Progress;

    #endregion

    public interface IDeviceUnpairOperation : IProgress
    {
        Task<HttpClientResult> DeviceUnpair();
    }
}
