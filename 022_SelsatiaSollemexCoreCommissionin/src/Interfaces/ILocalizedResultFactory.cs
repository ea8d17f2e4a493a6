/*
 * Builds localized response text asynchronously for a device package id. The source is one of
 * three: a Gds response error or an HTTP client result, each paired with a success flag, or an
 * IXmlRpcGipsDeviceException.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using System.Threading.Tasks;
using Selsatia.Sollemex.Universal.Http;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface ILocalizedResultFactory
    {
        Task<string> CreateLocalizedResponse(bool sucess, IGdsResponseError responseError, string devicePackageId);
        Task<string> CreateLocalizedResponse(bool sucess, HttpClientResult httpClientResult, string devicePackageId);
        Task<string> CreateLocalizedResponse(IXmlRpcGipsDeviceException xmlRpcGipsDeviceException, string devicePackageId);
    }
}
