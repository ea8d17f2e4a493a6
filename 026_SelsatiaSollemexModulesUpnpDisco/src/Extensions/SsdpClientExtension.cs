/*
 * Sends a set number of SSDP discover requests through an adapter client, waiting between them,
 * and returns quietly when the token cancels a wait.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Contracts.Ssdp;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Extensions
{
    public static class SsdpClientExtension
    {
        public static async Task DiscoverAsync(this IAdapterSsdpClient client, int discoverRequestCount, int delay,
            CancellationToken token)
        {
            try
            {
                // With a count of 3 and a delay of 500, three requests go out and the call ends
                // after three waits; a count of zero or less sends nothing.
                for (int i = 0; i < discoverRequestCount; i++)
                {
                    client.Discover(null, null);
                    await Task.Delay(delay, token).ConfigureAwait(false);
                }
            }
            catch (TaskCanceledException) { }
            catch (OperationCanceledException) { }
        }
    }
}
