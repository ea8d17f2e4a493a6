namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations
{
    using System.Collections.Generic;
    using Universal.Types;
    using Contracts;

    /// <summary>
    /// Facade for the AssociationCollectionRepository.
    /// </summary>
    public interface IAssociationCollectionRepositoryFacade
    {
        /// <summary>
        /// Cache löschen.
        /// </summary>
        void Reset();

        /// <summary>
        /// Die Methode ist der Eventhandler für die Servicechange-Events.
        /// </summary>
        /// <param name="serviceChangeEvent">Event der Associationänderung.</param>
        void HandleAssociationEvent(IServiceChangeEvent serviceChangeEvent);

        /// <summary>
        /// Abfrage von Kanten aus der Associationcollection.
        /// </summary>
        /// <param name="associationLink">Kante.</param>
        /// <param name="sourceId">Quelle.</param>
        /// <returns>Die übereinstimmende Menge an AssociationLinks.</returns>
        IEnumerable<IAssociationLink> GetMatchingAssociationLinks(IAtomAssociationLinkBase associationLink, IIdObject sourceId);
    }
}
