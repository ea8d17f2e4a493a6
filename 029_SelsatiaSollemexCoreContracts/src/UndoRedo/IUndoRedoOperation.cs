namespace Selsatia.Sollemex.Core.Contracts.UndoRedo
{
	/// <summary>
	/// Use IUndoRedoModel to describe what kind of change was executed and use this interface to define how an undo or redo should be executed. This allows to reuse changes programatically as well.
	/// </summary>
	public interface IUndoRedoOperation
	{
		/// <summary>
		/// This method can be used for undo or redo purposes or when a model change should be reapplied. Note that each IUndoRedoOperation instance should carry the operations it can undo and how.
		/// </summary>
		void Execute(IUndoRedoModel model);
	}
}
