/*
 * Change-log item that wraps another change-log entry and flags it as either an undo or a redo.
 */
using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
namespace Selsatia.Sollemex.Core.Interfaces.ChangeLog
{
    public interface IUndoRedoChangeLogItemModel : IChangeLogItemModel
    {
        bool IsUndo { get; }

        IChangeLogItemModel ChangeLog { get; }
    }
}
