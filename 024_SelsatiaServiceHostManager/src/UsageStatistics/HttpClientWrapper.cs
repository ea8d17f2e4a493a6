/*
 * Sends a POST with a string body. It sorts the caller's headers into request headers and content
 * headers, because HttpClient keeps these in separate collections. Each instance reuses its one
 * HttpClient for every call.
 */
namespace Selsatia.Service.HostManager.UsageStatistics
{
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Threading.Tasks;

    class HttpClientWrapper : IHttpClientWrapper
    {
        private const string ContentLengthKey = "Content-Length";
        private const string ContentTypeKey = "Content-Type";

        private readonly HttpClient httpClient = new HttpClient();

        public async Task<HttpResponseMessage> PostAsync(
            System.Uri uri, string stringContent, Dictionary<string, string> headerDictionary)
        {
            var requestHeaderDictionary = new Dictionary<string, string>();
            var contentHeaderDictionary = new Dictionary<string, string>();

            // Keys that start with content-, in any case, go to the content; all others go to the
            // request. For example, Content-Type goes to the content and host goes to the request.
            SeparateHeaderTypes(headerDictionary, requestHeaderDictionary, contentHeaderDictionary);

            // Configure request header
            var request = new HttpRequestMessage(HttpMethod.Post, uri);
            foreach (var entry in requestHeaderDictionary)
            {
                request.Headers.Add(entry.Key, entry.Value);
            }

            // Configure content header
            using (var content = new StringContent(stringContent))
            {
                // Length and type are set through typed properties because StringContent already
                // supplies its own Content-Type and a computed length, and these properties
                // replace those values. The lookups use the dictionary's case-sensitive default
                // comparer, so only these exact spellings take this path. long.Parse throws on a
                // non-numeric length.
                if (contentHeaderDictionary.ContainsKey(ContentLengthKey))
                {
                    content.Headers.ContentLength = long.Parse(contentHeaderDictionary[ContentLengthKey]);
                    contentHeaderDictionary.Remove(ContentLengthKey);
                }

                if (contentHeaderDictionary.ContainsKey(ContentTypeKey))
                {
                    content.Headers.ContentType = MediaTypeHeaderValue.Parse(contentHeaderDictionary[ContentTypeKey]);
                    contentHeaderDictionary.Remove(ContentTypeKey);
                }

                foreach (var entry in contentHeaderDictionary)
                {
                    content.Headers.Add(entry.Key, entry.Value);
                }

                request.Content = content;
                // The send is awaited inside the using block, so the content is disposed only
                // after the response has arrived.
                return await httpClient.SendAsync(request).ConfigureAwait(false);
            }
        }

        private static void SeparateHeaderTypes(Dictionary<string, string> headerDictionary, Dictionary<string, string> requestHeaderDictionary,
                                                Dictionary<string, string> contentHeaderDictionary)
        {
            foreach (var entry in headerDictionary)
            {
                if (entry.Key.ToLower().StartsWith("content-"))
                {
                    contentHeaderDictionary.Add(entry.Key, entry.Value);
                }
                else
                {
                    requestHeaderDictionary.Add(entry.Key, entry.Value);
                }
            }
        }
    }
}
