namespace Selsatia.Service.Configuration.ChangeLog
{
    /// <summary>
    ///     The kinds of change log actions.
    /// </summary>
    public enum ChangeLogAction
    {
        /// <summary>
        /// A new entity/ association was created.
        /// </summary>
        Create,

        /// <summary>
        /// An existing entity/ association was update.
        /// </summary>
        Update,

        /// <summary>
        /// An existing entity/ association was deleted.
        /// </summary>
        Delete,

        /// <summary>
        /// An existing entity/ association was undone.
        /// </summary>
        Undo,

        /// <summary>
        /// An earlier undone entity/ association was re-done.
        /// </summary>
        Redo,

        /// <summary>
        /// An existing entity/ association was copied.
        /// </summary>
        EntityCopy,

        /// <summary>
        /// Knx group address list was imported as a file.
        /// </summary>
        ImportKnxGroupAddresses,

        /// <summary>
        /// An existing entity/ association was moved.
        /// </summary>
        Move,
    }
}
