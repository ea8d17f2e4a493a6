namespace Selsatia.Service.Configuration.Data.Undo
{
    /// <summary>
    /// The undo/redo actions which are collected in the undo stack.
    /// </summary>
    public interface IChangeInfo
    {
        /// <summary>
        /// The kind of an entity change.
        /// </summary>
        Action Action { get; }

        /// <summary>
        /// The kind of a changed entity.
        /// </summary>
        EntityCategory Category { get;  }
    }
}
