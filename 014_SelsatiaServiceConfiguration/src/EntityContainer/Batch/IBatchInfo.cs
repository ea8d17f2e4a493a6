using Selsatia.BaseSystem.Url;

namespace Selsatia.Service.Configuration.EntityContainer.Batch
{
    /// <summary>
    /// The interface for batch information of an batch entity container entry.
    /// </summary>
    public interface IBatchInfo
    {
        /// <summary>
        /// URL of the batch and the operation applied to its entries.
        /// </summary>
        RestUri Url { get; }

        BatchOperation Operation { get; }

        /// <summary>
        /// A value indicating whether entries are undoable, that is
        /// important when new database entries have to be reinserted
        /// as a part of an operation.
        /// </summary>
        bool Undoable { get; }
    }
}
