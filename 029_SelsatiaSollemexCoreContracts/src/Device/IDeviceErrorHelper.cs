/*
 * Asynchronously localizes device errors in three shapes, each scoped by a package id; the Gds and
 * HTTP overloads return their input type, while the XML-RPC overload returns plain text.
 */
using System.Threading.Tasks;

using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Universal.Http;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceErrorHelper
    {
        Task<IGdsResponseError> GetLocalizedError(IGdsResponseError gdsResponseError, string packageId);

        Task<HttpClientResult> GetLocalizedError(HttpClientResult httpClientResult, string packageId);

        Task<string> GetLocalizedError(IXmlRpcGipsDeviceException gdsResponseError, string packageId);
    }
}
