namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations
{
    using Contracts;

    /// <summary>
    /// Funktionaliät des AssociationCollectionSubSet für den Cache.
    /// </summary>
    public interface IAssociationCollectionSubSet
    {
        /// <summary>
        /// AssociationLink aus SubSet entfernen.
        /// </summary>
        /// <param name="item">AssociationLink.</param>
        /// <returns>Erfolgsstatus.</returns>
        bool Remove(IAssociationLink item);

        /// <summary>
        /// Cache komplett leeren.
        /// </summary>
        void ClearWithoutNotification();
    }
}
