/*
 * Clears the undo stack for a given project id.
 */
namespace Selsatia.Sollemex.Core.UndoRedo
{
    public interface IClearUndoStackOperation
    {
        void Execute(string projectId);
    }
}
