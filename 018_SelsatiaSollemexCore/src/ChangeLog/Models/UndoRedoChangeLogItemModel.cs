/*
 * Data holder for an undo or redo change-log entry: IsUndo tells which, and ChangeLog holds the
 * nested entry, which stays null when no parser accepts it.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
using Selsatia.Sollemex.Core.Interfaces.ChangeLog;

namespace Selsatia.Sollemex.Core.ChangeLog.Models
{
    public class UndoRedoChangeLogItemModel : EntityModelBase, IUndoRedoChangeLogItemModel
    {
        public UndoRedoChangeLogItemModel(IIdObject idObject) : base(idObject)
        {
        }
    
        public bool IsUndo { get; set; }
        public IChangeLogItemModel ChangeLog { get; set; }
    }
}
