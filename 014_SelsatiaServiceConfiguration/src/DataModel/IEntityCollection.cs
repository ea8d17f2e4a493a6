namespace Selsatia.Service.Configuration.DataModel
{
    /// <summary>
    /// A collection that holds entities with a fixed access level.
    /// </summary>
    public interface IEntityCollection : ICollection
    {
        /// <summary>
        ///     Determines the access of the item
        /// </summary>
        Access Access { get; }
    }
}
