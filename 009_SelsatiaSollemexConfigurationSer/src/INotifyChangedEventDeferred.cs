namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    /// <summary>
    ///     Warning!!!!!!! test sliceinterval when change this
    /// </summary>
    public interface INotifyChangedEventDeferred
    {
        /// <summary>
        /// Raises the buffered change events, or drops them with Clear. HasChanges tells whether
        /// any are waiting.
        /// </summary>
        void RaiseBufferedDeferredChangeEvents();

        void ClearBufferedDeferredChangeEvents();
        bool HasChanges();
    }
}
