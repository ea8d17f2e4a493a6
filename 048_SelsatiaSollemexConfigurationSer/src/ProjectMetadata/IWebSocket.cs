namespace Selsatia.Sollemex.ConfigurationServiceClient.ProjectMetadata
{
    using System;
    using WebSocket4Net;

    /// <summary>
    /// Websocket.
    /// </summary>
    internal interface IWebSocket
    {
        /// <summary>
        /// Gets or sets event if a new message is received.
        /// </summary>
        event EventHandler<MessageReceivedEventArgs> MessageReceived;

        /// <summary>
        /// Gets or sets event closed connection.
        /// </summary>
        event EventHandler Closed;

        /// <summary>
        /// Gets or sets event on error.
        /// </summary>
        event EventHandler<SuperSocket.ClientEngine.ErrorEventArgs> Error;

        /// <summary>
        /// Open websocket.
        /// </summary>
        void Open();

        /// <summary>
        /// Close websocket.
        /// </summary>
        void Close();
    }
}
