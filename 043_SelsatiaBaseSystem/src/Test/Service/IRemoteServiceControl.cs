namespace Selsatia.BaseSystem.Test.Service
{
    /// <summary>
    /// Remote control of a service under test: clear persistence, start and stop.
    /// </summary>
    public interface IRemoteServiceControl
    {
        /// <summary>
        /// Removes all persistence ( Database, files etc.)
        /// </summary>
        void ClearPersistence();

        /// <summary>
        /// Starts the service
        /// </summary>
        void StartService();

        /// <summary>
        /// Stops the service
        /// </summary>
        void StopService();
    }
}
