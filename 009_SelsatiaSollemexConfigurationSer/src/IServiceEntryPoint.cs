using System;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    /// <summary>
    /// The entry document of the service, the root every collection is reached from.
    /// </summary>
    public interface IServiceEntryPoint : IServiceObject, IDisposable
    {
    }
}
