/*
 * Declares an asynchronous POST of a string body to a URI with extra headers, returning the
 * response.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Selsatia.Service.HostManager.UsageStatistics
{
    public interface IHttpClientWrapper
    {
        Task<HttpResponseMessage> PostAsync(System.Uri uri, string stringContent, Dictionary<string, string> headerDictionary);
    }
}
