namespace Selsatia.Sollemex.Universal.Interfaces
{
    /// <summary>
    /// This interface is implemented by objects, that represent a single data item in the business logic.
    /// </summary>
    public interface IServiceObject
    {
        /// <summary>
        /// Gets or sets the id of the data item.
        /// </summary>
        IIdObject Id { get; set; }
    }
}
