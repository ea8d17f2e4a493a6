namespace Selsatia.Service.HostManager.Service
{
    /// <summary>
    ///     The standard configuration service that is started on the default configuration service port.
    /// </summary>
    public interface IDefaultConfigurationService
    {
    }
}
