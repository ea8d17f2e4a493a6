namespace Selsatia.Sollemex.Universal.Interfaces.DragDrop
{
    /// <summary>
    /// A view model that can be dragged: it hands the drag behaviour the object to transfer.
    /// </summary>
    public interface IDragSource
    {
        ITransferObject CreateTransferObject();
    }
}
