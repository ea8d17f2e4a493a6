namespace Selsatia.Sollemex.ConfigurationServiceClient.Repository
{
    /// <summary>
    /// Constants for services uris.
    /// </summary>
    public static class UriConstants
    {
        /// <summary>
        /// Operations Ressource.
        /// </summary>
        public const string Operations = "operations";

        /// <summary>
        /// Abfrage von einer Liste von Projekten.
        /// </summary>
        public const string GetAnyOldProjects = "GetAnyOldProjects";
    }
}
