namespace Selsatia.Service.Configuration.Data.Undo
{
    /// <summary>
    ///     Describes the kind of changed data.
    /// </summary>
    public enum EntityCategory
    {
        /// <summary>
        ///     Changed entity is a document.
        /// </summary>
        Doc,
        /// <summary>
        ///     Changed entity is a file.
        /// </summary>
        File,
        /// <summary>
        ///     Changed entity is a association.
        /// </summary>
        Assoc,
        /// <summary>
        ///     Other names of a document, as the undo steps and their converter read it.
        /// </summary>
        Device = Doc,
        Entity = Doc
    }
}
