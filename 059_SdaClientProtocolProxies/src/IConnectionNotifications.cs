namespace SdaClientProtocolProxies
{
    /// <summary>
    /// Told of each connection a proxy opens for a local client and of its end.
    /// </summary>
    public interface IConnectionNotifications
    {
        void AddOpenedConnection(string id, string type, string details);

        void RemoveOpenedProxy(string id);
    }
}
