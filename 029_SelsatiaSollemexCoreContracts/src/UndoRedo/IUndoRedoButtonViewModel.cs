/*
 * Triggers a single undo step or a single redo step.
 */
namespace Selsatia.Sollemex.Core.Contracts.UndoRedo
{
	public interface IUndoRedoButtonViewModel
	{
		void Undo();
		void Redo();
	}
}
