namespace Selsatia.Service.Configuration.EntityContainer.Batch
{
    /// <summary>
    /// A reader for an batch entity container.
    /// </summary>
    public interface IBatchEntityContainerReader : IEntityContainerReader
    {
        /// <summary>
        /// Key and parameter for a keyed change log entry that describes the whole batch.
        /// </summary>
        string ChangeLogKey { get; }

        string ChangeLogParameter { get; }
    }
}
