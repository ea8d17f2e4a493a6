using Selsatia.BaseSystem.Data;

namespace Selsatia.Service.Configuration.Data.Undo
{
    /// <summary>
    ///     Descrtibes the way how the undo log database is written.
    /// </summary>
    public interface IUndoStackPushCommand
    {
        /// <summary>
        ///     The action of the of the undo-stack.
        /// </summary>
        Action Action { get; }

        /// <summary>
        ///     The category of the changed data.
        /// </summary>
        EntityCategory Category { get;  }

        /// <summary>
        /// Runs the database actions of the undo stack command's object.
        /// </summary>
        /// <param name="id">Entity key of the changed entity.</param>
        void Execute(EntityKey id);
    }
}
