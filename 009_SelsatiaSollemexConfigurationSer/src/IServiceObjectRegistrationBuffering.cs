using System;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    /// <summary>
    /// Buffers the service change events from its creation until it is disposed.
    /// </summary>
    public interface IServiceObjectRegistrationBuffering : IDisposable
    {
    }
}
