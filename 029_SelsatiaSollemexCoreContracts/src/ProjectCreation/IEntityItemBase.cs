namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    /// <summary>
    /// Defines a entity that as an id property in the json import.
    /// </summary>
    public interface IEntityItemBase
    {
        /// <summary>
        /// Gets the unique json import identifier.
        /// </summary>
        int Id { get; }
    }
}
