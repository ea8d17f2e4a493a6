/*
 * Lets a diagram start a connection drag from a given IConnectionDragSupport source, or cancel the
 * current drag.
 */
namespace Sollemex.LogicModule.Editor.Contracts.Public
{
    public interface IDiagramDragSupport
    {
        void CancelDragConnection();
        void StartDragConnection(IConnectionDragSupport startConnection);
    }
}
