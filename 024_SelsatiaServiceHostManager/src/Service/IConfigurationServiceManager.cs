namespace Selsatia.Service.HostManager.Service
{
    /// <summary>
    /// Maps each project id to its running configuration service and to the port that service
    /// listens on.
    /// </summary>
    public interface IConfigurationServiceManager
    {
        /// <summary>
        ///     Returns and if needed creates a new instance of the configuration service
        /// </summary>
        /// <param name="projectId">The project identifier.</param>
        /// <returns>The port of the project</returns>
        int GetOrCreateService(string projectId);

        /// <summary>
        ///     Removes the service with the given project id
        /// </summary>
        /// <param name="projectId"> The project id.</param>
        void RemoveService(string projectId);
    }
}
