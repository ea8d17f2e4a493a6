using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    /// <summary>
    /// the uri will be used as key
    /// </summary>
    public interface IServiceObjectReadOnlyCollection : IObservableCollection<IServiceObject>
    {
        IIdObject Id { get; }

        /// <summary>
        /// Looks items up by id, whose uri serves as the key.
        /// </summary>
        IServiceObject this[IIdObject id] { get; }

        /// <summary>
        /// Empties the collection without raising events.
        /// </summary>
        void ClearWithoutNotification();
    }
}
