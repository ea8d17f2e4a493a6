/*
 * Implemented by elements that can start a connection drag and that track whether a drag is
 * currently over them.
 */
namespace Sollemex.LogicModule.Editor.Contracts.Public
{
    public interface IConnectionDragSupport
    {
        void StartDragConnection();
        bool IsDragOver { get; set; }
    }
}
