/*
 * Pairs a settable HttpWebRequest with a Cancel operation.
 */
using System.Net;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    public interface IRequestCancellationToken
    {
        HttpWebRequest Request { get; set; }
        void Cancel();
    }
}
