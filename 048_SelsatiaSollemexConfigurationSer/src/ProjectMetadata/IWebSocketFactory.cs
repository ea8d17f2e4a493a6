namespace Selsatia.Sollemex.ConfigurationServiceClient.ProjectMetadata
{   
    /// <summary>
    /// Factory for a websocket.
    /// </summary>
    internal interface IWebSocketFactory
    {
        /// <summary>
        /// Create a websocket.
        /// </summary>
        /// <returns>websocket.</returns>
        IWebSocket Create();
    }
}
