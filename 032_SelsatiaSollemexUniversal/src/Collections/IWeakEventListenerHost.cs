namespace Selsatia.Sollemex.Universal.Collections
{
    /// <summary>
    /// Owner of weak listeners: the listeners live as long as the host, and are disposed with its
    /// collection.
    /// </summary>
    public interface IWeakEventListenerHost
    {
        WeakEventListenerCollection WeakEventListenerCollection { get; }
    }
}
