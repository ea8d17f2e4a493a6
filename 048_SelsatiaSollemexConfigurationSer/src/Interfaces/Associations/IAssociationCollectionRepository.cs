namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations
{
    using System.Collections.Generic;
    using Universal.Types;
    using Contracts;

    /// <summary>
    /// Repository Cache für AssociationCollections.
    /// </summary>
    public interface IAssociationCollectionRepository : IAssociationCollectionRepositoryFacade
    {
        /// <summary>
        /// Reverse AssociationLink finden.
        /// </summary>
        /// <param name="unidirectionalAtomAssociationLink">AssociationLink.</param>
        /// <returns>Reverse AssociationLinks.</returns>
        IEnumerable<IAssociationLink> GetBidirectionalAssociationLink(IUnidirectionalAtomAssociationLink unidirectionalAtomAssociationLink);

        /// <summary>
        /// Remove Dependencies of serviceObject out of AssociationCollection.
        /// </summary>
        /// <param name="toDelete">Object that should be deleted.</param>
        /// <param name="dataModelHierarchy">Data model.</param>
        void Remove(IServiceObject toDelete, IList<IAtomAssociationLinkBase> dataModelHierarchy);

        /// <summary>
        /// Alle Knoten unterhalb des ServiceObject als Associations dem Cache hinzufügen.
        /// </summary>
        /// <param name="serviceObject">ServiceObject.</param>
        /// <param name="getAllAssociations">Get AssociationLinks from ServiceObject.</param>
        void AddToAssociationCollectionSubSet(IServiceObject serviceObject, IList<IAtomAssociationLinkBase> getAllAssociations);

        /// <summary>
        /// AssociationLink anhand seiner Id finden.
        /// </summary>
        /// <param name="associationId">Id des AssociationLinks.</param>
        /// <returns>AssociationLink.</returns>
        IAssociationLink GetBidirectionalAssociationLink(IIdObject associationId);
    }
}
