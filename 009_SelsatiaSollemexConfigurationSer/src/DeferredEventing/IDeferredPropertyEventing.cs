namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing
{
    using System.ComponentModel;

    /// <summary>
    /// This is the event interface for all properties that support deferred eventing
    /// </summary>
    public interface IDeferredPropertyEventing : INotifyChangedEventDeferred, INotifyPropertyChanged
    {
        /// <summary>
        /// Sets the notify property change action to be executed after the project was completely loaded.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        void SetNotifyPropertyChangeAction(string propertyName);
    }
}
