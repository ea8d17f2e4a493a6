using Selsatia.Service.Configuration.Handler;

namespace Selsatia.Service.HostManager.Handler
{
    /// <summary>
    ///     Handles the GetAnyOldProjects operation.
    /// </summary>
    public interface IOldProjectsHandler : IHandler
    {
    }
}
