using Selsatia.Service.Configuration.Handler;

namespace Selsatia.Service.HostManager.Handler
{
    /// <summary>
    ///     Handles the project metadata CRUD requests.
    /// </summary>
    public interface IProjectMetaDataHandler : IHandler
    {
    }
}
