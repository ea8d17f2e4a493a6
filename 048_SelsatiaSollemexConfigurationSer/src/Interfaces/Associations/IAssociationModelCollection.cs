namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using Universal.Collections;
    using Contracts;

    /// <summary>
    /// Schnittstelle der AssociationLink Collection. 
    /// </summary>
    public interface IAssociationModelCollection : ICollection<IAssociationLink>, INotifyCollectionChanged, IObservableCollection
    {
        /// <summary>
        /// Die Id der Quelle.
        /// </summary>
        string ServiceObjectId { get; }

        /// <summary>
        /// Finden einer AssociationLink anhand einer IdObject, den Key
        /// </summary>
        /// <param name="key">IdObject.</param>
        /// <returns>AssociationLink mit den gleichen Properties wie IdObject.</returns>
        [Obsolete("don't use AssociationLink.getByKey anymore. Use IAssociationCollectionRepository.GetBidirectionalAssociationLink")]
        IAssociationLink this[IIdObject key] { get; }

        /// <summary>
        /// Update auf AssociationModel durchführen.
        /// </summary>
        /// <param name="serviceChangeEvent">Event.</param>
        void UpdateCollection(IServiceChangeEvent serviceChangeEvent);

        /// <summary>
        /// Hinzufügen einer Sammlung von AssociationLinks.
        /// </summary>
        /// <param name="associationLinkCollection">Links.</param>
        void AddRange(IEnumerable<IAssociationLink> associationLinkCollection);

        /// <summary>
        /// Filtern AssociationsLinks.
        /// </summary>
        /// <param name="unidirectionalAtomAssociationLink">Um-/Gerichtete Kante.</param>
        /// <returns>Matchende AssociationLinks.</returns>
        [Obsolete("don't use AssociationLink.GetMatching anymore. Use IAssociationCollectionRepository.GetMatchingAssociationLinks")]
        IEnumerable<IAssociationLink> GetMatching(IUnidirectionalAtomAssociationLink unidirectionalAtomAssociationLink);

        /// <summary>
        /// AssociationLink löschen.
        /// </summary>
        /// <param name="associationLinkIdObject">AssociationLink.</param>
        /// <returns>Erfolgsstatus.</returns>
        bool Remove(IAtomAssociationLinkBase associationLinkIdObject);

        /// <summary>
        /// Aktualisierung eines einzelnen AssociationLinks.
        /// </summary>
        /// <param name="link">AssociationLink.</param>
        void Refresh(IAssociationLink link);

        /// <summary>
        /// Überprüfen ob AssociationLink anhand von Schlüssel vorhanden ist.
        /// </summary>
        /// <param name="key">Id.</param>
        /// <returns>Erfolgsstatus.</returns>
        [Obsolete("don't use AssociationLink.ContainsKey anymore. Use IAssociationCollectionRepository.GetBidirectionalAssociationLink")]
        bool ContainsKey(IIdObject key);

        /// <summary>
        /// Cache leeren ohne PropertyChange zu triggern.
        /// </summary>
        void ClearWithoutNotification();
    }
}
