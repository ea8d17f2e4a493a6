/*
 * Contract holding an HTTP web request together with a Cancel method.
 */
using System.Net;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces
{
    public interface IRequestCancellationToken
    {
        HttpWebRequest Request { get; set; }

        void Cancel();
    }
}
