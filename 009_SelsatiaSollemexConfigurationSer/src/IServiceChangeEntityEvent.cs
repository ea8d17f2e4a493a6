namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    /// <summary>
    /// The change event on entity level e.g. created/updated/deleted
    /// </summary>
    public interface IServiceChangeEntityEvent : IServiceChangeEvent
    {
        /// <summary>
        /// Id of the entity that was created, updated or deleted.
        /// </summary>
        IIdObject ServiceObjectId { get; }
    }
}
