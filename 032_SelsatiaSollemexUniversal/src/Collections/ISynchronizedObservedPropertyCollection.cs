namespace Selsatia.Sollemex.Universal.Collections
{
    /// <summary>
    /// Watches one property of every item of a collection, including items added later; the
    /// watch lasts as long as the caller keeps this object.
    /// </summary>
    public interface ISynchronizedObservedPropertyCollection<T>
    {
    }
}
