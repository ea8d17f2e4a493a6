/*
 * Holds a Gds URI and host IP, and builds API URIs from host strings.
 */
using System;
using System.Net;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IGdsApiUri
    {
        Uri GdsUri { get; }
        IPAddress Host { get; }
        Uri GetGdsApiUri(string host);
    }
}
