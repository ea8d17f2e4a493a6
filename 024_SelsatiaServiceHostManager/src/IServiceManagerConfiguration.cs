namespace Selsatia.Service.HostManager
{
    /// <summary>
    ///    Contains the Service Manager configuration.
    /// </summary>
    public interface IServiceManagerConfiguration
    {
        /// <summary>
        ///     Gets or sets the database root path.
        /// </summary>
        /// <value>
        ///     The database root path.
        /// </value>
        string DatabaseRootPath { get; set; }

        /// <summary>
        ///     Gets or sets the metadata root path.
        /// </summary>
        /// <value>
        ///     The metadata root path.
        /// </value>
        string MetadataRootPath { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether [start standard service].
        /// </summary>
        /// <value>
        ///     <c>true</c> if [start standard service]; otherwise, <c>false</c>.
        /// </value>
        bool StartStandardService { get; set; }

        /// <summary>
        ///     Gets or sets the notification port.
        /// </summary>
        /// <value>
        ///     The notification port.
        /// </value>
        int NotificationPort { get; set; }

        /// <summary>
        ///     Gets or sets the manager port.
        /// </summary>
        /// <value>
        ///     The manager port.
        /// </value>
        int ManagerPort { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is console app.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is console app; otherwise, <c>false</c>.
        /// </value>
        bool IsConsoleApplication { get; set; }

        /// <summary>
        ///     Gets or sets the default configuration service port.
        /// </summary>
        /// <value>The default configuration service port.</value>
        int DefaultConfigurationServicePort { get; set; }

        /// <summary>
        ///     Defining the base url directive
        /// </summary>
        /// <value> The base url. </value>
        string BaseUrl { get; set; }

        /// <summary>
        ///     Enables/disables http chunking when sending http responses
        /// </summary>
        /// <value>The send HTTP chunked.</value>
        bool SendHttpChunked { get; set; }

        /// <summary>
        ///     Gets or sets synchronisation mode.
        /// </summary>
        /// <value> The SynchronousMode. </value>
        string SyncMode { get; set; }

        /// <summary>
        ///     Gets or sets Defines where data is stored.
        /// </summary>
        /// <value> The JournalMode. </value>
        string JournalMode { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether or not the incoming data should be validated against the data model
        /// </summary>
        /// <value>
        ///     Xsd validation on incoming data is enabled if true
        /// </value>
        bool XmlSchemaValidation { get; set; }
    }
}
