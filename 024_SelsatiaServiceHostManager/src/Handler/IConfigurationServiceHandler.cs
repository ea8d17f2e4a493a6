using Selsatia.Service.Configuration.Handler;

namespace Selsatia.Service.HostManager.Handler
{
    /// <summary>
    ///     Handles the GetPortForProject operation: starts the project's configuration service and returns its port.
    /// </summary>
    public interface IConfigurationServiceHandler : IHandler
    {
    }
}
