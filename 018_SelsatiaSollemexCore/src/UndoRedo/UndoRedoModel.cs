/*
 * Holds one undo stack entry as filled by UndoRedoModelParser. The auto-properties raise no change
 * notifications themselves; the parser notifies SequenceNumber and Undoable.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.UndoRedo;

namespace Selsatia.Sollemex.Core.UndoRedo
{
    public class UndoRedoModel : EntityModelBase, IUndoRedoModel
    {
        public UndoRedoModel(IIdObject idObject)
            : base(idObject)
        {
        }
        
        public string OperationLink { get; set; }

        public bool Undoable { get; set; }
 
        public decimal SequenceNumber { get; set; }

        public string ChangeId { get; set; }

        public string Key { get; set; }
        
    }
}
