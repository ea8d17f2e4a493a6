namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    /// <summary>
    /// A entity has been changed (e.g. name)
    /// </summary>
    public interface IServiceChangeUpdateEvent : IServiceChangeEntityEvent
    {
        string Etag { get; }
        /// <summary>
        /// Etag tags the entity version. ForceUpdate is the only settable member.
        /// </summary>
        bool ForceUpdate { get; set; }
    }
}
