/*
 * GDS API address holder: its URI, its host IP, and a URI built for another host.
 */
namespace Selsatia.Sollemex.Core.Interfaces.GdsApi
{
    using System;
    using System.Net;

    public interface IGdsApiUri
    {
        Uri GdsUri { get; }

        IPAddress Host { get; }

        Uri GetGdsApiUri(string host);
    }
}
