namespace Selsatia.Service.HostManager.Service
{
    /// <summary>
    ///     Wraps a Configuration Service
    /// </summary>
    public interface IConfigurationServiceWrapper
    {
        /// <summary>
        ///     Starts the configuration service.
        /// </summary>
        void Start();

        /// <summary>
        ///     Removes the service.
        /// </summary>
        void Remove();

        /// <summary>
        ///     Gets the name of the database.
        /// </summary>
        /// <value>
        ///     The name of the database.
        /// </value>
        string DatabaseName { get;}

        /// <summary>
        ///     Gets the port.
        /// </summary>
        /// <value>
        ///     The port.
        /// </value>
        int Port { get; }
    }
}
