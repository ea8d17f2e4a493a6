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
