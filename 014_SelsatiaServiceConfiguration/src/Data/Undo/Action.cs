namespace Selsatia.Service.Configuration.Data.Undo
{
    /// <summary>
    ///     Action can be undone.
    /// </summary>
    public enum Action
    {
        /// <summary>
        ///     selects an update being undone.
        /// </summary>
        Update,
        /// <summary>
        ///     selects an insert being undone.
        /// </summary>
        Insert,
        /// <summary>
        ///     selects a deletion being undone.
        /// </summary>
        Delete
    }
}
