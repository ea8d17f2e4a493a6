namespace Selsatia.Service.Configuration.EntityContainer.Batch
{
    /// <summary>
    /// The batch operation of a block of entries.
    /// </summary>
    public enum BatchOperation
    {
        /// <summary>
        /// The batch operation should be an insert operation.
        /// </summary>
        Insert,

        /// <summary>
        /// The batch operation should be an update operation.
        /// </summary>
        Update,

        /// <summary>
        /// The batch operation should be a delete operation.
        /// </summary>
        Delete,
    }
}
