/*
 * Turns one cached usage statistics XML document into an HTTP POST. It finds the body, host,
 * request target and header elements anywhere in the document, builds the destination URI, and
 * sends through a newly created client wrapper. The result tells the caller whether to keep the
 * data: true means sent or discarded for good, and false means the send threw and the data should
 * be cached again.
 */
namespace Selsatia.Service.HostManager.UsageStatistics
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;
    using System.Threading.Tasks;
    using System.Xml.Linq;

    using log4net;

    using XPath = System.Xml.XPath.Extensions;

    using BaseSystem.Helper;

    public class UsageStatisticsUploadService : IUsageStatisticsUploadService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(UsageStatisticsUploadService));
        private readonly Func<IHttpClientWrapper> createHttpClientWrapper;

        public UsageStatisticsUploadService(Func<IHttpClientWrapper> createHttpClientWrapper)
        {
            this.createHttpClientWrapper = createHttpClientWrapper;
        }

        public async Task<bool> Upload(string data)
        {
            try
            {
                // Prepare Uri
                var dataDocument = XDocument.Parse(data);

                // The // paths search the whole document, and each pair tries the capitalized name
                // first. A missing element leaves null.
                var body = XPath.XPathSelectElement(dataDocument, "//Body")?.Value ?? XPath.XPathSelectElement(dataDocument, "//body")?.Value;
                var requestTarget = XPath.XPathSelectElement(dataDocument, "//requestTarget")?.Value;
                var host = XPath.XPathSelectElement(dataDocument, "//Host")?.Value ?? XPath.XPathSelectElement(dataDocument, "//host")?.Value;

                var headerDictionary = new Dictionary<string, string>();

                var uri = BuildUri(host, requestTarget);
                if (uri == null)
                {
                    Log.Error($"Uri {host} and {requestTarget} could not be parsed correctly. UsageStatistics are not sent and discarded.");
                    // uri could not be parsed, message should not be stored again
                    return true;
                }

                // host is taken from the parsed URI, and only header elements named exactly host
                // are skipped. Any other repeated header name makes Add throw, and the outer catch
                // turns that into a discard.
                headerDictionary.Add("host", uri.Host);

                var header = XPath.XPathSelectElement(dataDocument, "//header");

                // Descendants includes elements at every nesting depth, not only direct children.
                var headerElements = header?.Descendants().Where(node => !headerDictionary.ContainsKey(node.Name.LocalName)).ToArray() ?? new XElement[0];
                foreach (var headerElement in headerElements)
                {
                    var headerKey = headerElement.Name.LocalName;
                    var headerValue = headerElement.Value;

                    headerDictionary.Add(headerKey, headerValue);
                }

                try
                {
                    var httpClientWrapper = this.createHttpClientWrapper();

                    var response = await httpClientWrapper.PostAsync(uri, body, headerDictionary).ConfigureAwait(false);

                    // Any response status counts as sent; only an exception from creating the
                    // wrapper or from PostAsync returns false.
                    Log.Debug($"HttpRequest was sent. Destination: {uri.AbsoluteUri}; Response StatusCode: {response.StatusCode}");
                }
                catch (Exception ex)
                {
                    Log.Debug($"Failed to PostAsync Exception: {ex.Message}");
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.Error($"UsageStatistics data could not be processed. UsageStatistics are not sent and discarded. Exception: {ex.Message}");
                // data could not be processed, message should not be stored again
                return true;
            }
        }

        private static Uri BuildUri(string hostValue, string requestTargetValue)
        {
            try
            {
                // The request target is resolved relative to the host value, so a target starting
                // with / replaces the host's path. A null or malformed host throws, and the catch
                // below turns that into null.
                var uri = new Uri(new Uri(hostValue), requestTargetValue);

                // Port is -1 when neither the URI nor its scheme supplies a port. Such URIs, like
                // those with an empty host, are rejected.
                if (uri.Port == -1 || uri.Host == "")
                {
                    return null;
                }

                return uri;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
