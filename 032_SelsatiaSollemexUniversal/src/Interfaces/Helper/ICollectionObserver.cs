namespace Selsatia.Sollemex.Universal.Interfaces.Helper
{
    public interface ICollectionObserver
    {
        /// <summary>
        /// Stops observing the collection it was attached to.
        /// </summary>
        void Unregister();
    }
}

namespace Selsatia.Sollemex.Universal.Interfaces.Helper
{
    /// <summary>
    /// Observer that mirrors a collection of TPublisher items into one of TSubscriber items.
    /// </summary>
    public interface ICollectionObserver<TPublisher, TSubscriber> : ICollectionObserver
    {
    }
}
