/*
 * Facade over the object cache. It provides lookups of models and collections by id or URI,
 * association-link queries, the application of a service response, a reset and access to every
 * cached object.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    public interface IObjectCacheFacade
    {
        /// <summary>
        /// Settable here, while IRepository only exposes a getter.
        /// </summary>
        bool IsReadOnly { get; set; }
        IServiceObject GetModel(IIdObject idObject);

        IServiceObjectReadOnlyCollection GetModelCollection(string uri);

        /// <summary>
        /// Takes a whole service response as its input.
        /// </summary>
        void ExecuteServiceRequest(IServiceResponse serviceChangeResponse);

        /// <summary>
        /// Overload that matches by source id and qualified name; the one below matches by an
        /// existing link base and a source id.
        /// </summary>
        IEnumerable<IAssociationLink> GetMatchingAssociationLinks(IIdObject sourceId,
                                                                  QualifiedName qualifiedName);

        TModel GetModel<TModel>(IIdObject idObject) where TModel : class;
        /// <summary>
        /// Takes a plain string id, unlike the IIdObject lookups above.
        /// </summary>
        IServiceObject GetCachedModel(string id);
        IEnumerable<TServiceObjectType> GetModelCollection<TServiceObjectType>(string uri);
        IEnumerable<IAssociationLink> GetMatchingAssociationLinks(IAtomAssociationLinkBase associationLink,
                                                                  IIdObject sourceId);
        IObservableCollection<T> GetAssociationCollection<T>(IServiceObject serviceObject,
                                                             QualifiedName qualifiedName) where T : class, IServiceObject;

        /// <summary>
        /// Returns the bidirectional links for a unidirectional link, while the overload below
        /// returns one link for an association id.
        /// </summary>
        IEnumerable<IAssociationLink> GetBidirectionalAssociationLink(
            IUnidirectionalAtomAssociationLink unidirectionalAtomAssociationLink);
        void Reset();
        IAssociationLink GetBidirectionalAssociationLink(IIdObject associationId);
        IEnumerable<IServiceObject> GetAllServiceObjects();
    }
}
