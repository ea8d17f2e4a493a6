namespace Selsatia.BaseSystem.Data
{
    /// <summary>
    /// Represents an entity that belongs to a specific collection.
    /// </summary>
    public interface IDomainEntity : IEntity
    {
        /// <summary>
        /// Gets the collection uid.
        /// </summary>
        string CollectionUid { get; }
    }
}
