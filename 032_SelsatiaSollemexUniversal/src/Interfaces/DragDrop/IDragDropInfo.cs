namespace Selsatia.Sollemex.Universal.Interfaces.DragDrop
{
    /// <summary>
    /// A drag and drop participant that has a message to show while dragging.
    /// </summary>
    public interface IDragDropInfo
    {
        string DragDropMessage { get; }
    }
}
