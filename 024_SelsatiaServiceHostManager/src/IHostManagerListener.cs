namespace Selsatia.Service.HostManager
{
    /// <summary>
    ///     Serves the host manager endpoints (project metadata, operations, usage statistics) on the manager port.
    /// </summary>
    public interface IHostManagerListener
    {
    }
}
