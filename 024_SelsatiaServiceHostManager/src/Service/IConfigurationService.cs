using Selsatia.Service.Configuration.Listener;

namespace Selsatia.Service.HostManager.Service
{
    /// <summary>
    ///     Creates configuration service instances
    /// </summary>
    public interface IConfigurationService
    {
        /// <summary>
        ///     Creates a configuration service instance
        /// </summary>
        /// <param name="dbPath"> The database path. </param>
        /// <param name="absolutUri"> The absolute URI. </param>
        /// <returns> The configuration service instance  </returns>
        IListener CreateConfigurationServiceInstance(string dbPath, string absolutUri);
    }
}
