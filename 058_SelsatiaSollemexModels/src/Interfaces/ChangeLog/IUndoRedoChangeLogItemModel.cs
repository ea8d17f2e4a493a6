namespace Selsatia.Sollemex.Models.Interfaces.ChangeLog
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces;
    using global::Sollemex.LegacyModule.Contracts.ChangeLog;

    /// <summary>
    /// Defines the undo redo change log interface
    /// </summary>
    public interface IUndoRedoChangeLogItemModel : IChangeLogItemModel, IServiceObject, IEntityModel
    {
        /// <summary>
        /// Gets a value indicating whether this instance is undo.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is undo; otherwise, <c>false</c>.
        /// </value>
        bool IsUndo { get; }

        /// <summary>
        /// Gets the change log.
        /// </summary>
        /// <value>
        /// The change log.
        /// </value>
        IChangeLogItemModel ChangeLog { get; }
    }
}
