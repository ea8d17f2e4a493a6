/*
 * Contract for a cache of service objects and collections. It looks up models by id and
 * collections by URI, turns a syndication feed into models, and applies service responses through
 * ExecuteServiceRequest. It also finds association and child collections and the association links
 * matching a source id. IsReadOnly can be both read and set, and LastCreatedModel exposes the most
 * recently created model.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Syndication;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
using Selsatia.Sollemex.ConfigurationServiceClient.Service;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache
{
    public interface IObjectCacheFacade
    {
        bool IsReadOnly { get; set; }

        IServiceObject LastCreatedModel { get; }

        IServiceObject GetModel(IIdObject idObject);

        IServiceObjectReadOnlyCollection GetModelCollection(Uri uri);

        void ExecuteServiceRequest(IServiceResponse serviceChangeResponse);

        void AddCollection(IServiceObjectReadOnlyCollection modelCollection);

        IEnumerable<IServiceObject> GetModels(SyndicationFeed feed);

        IServiceObjectReadOnlyCollection GetCachedModelCollection(Uri key);

        IServiceObjectReadOnlyCollection GetAssociationCollection(IUnidirectionalAtomAssociationLink associationLink, IIdObject sourceId);

        IEnumerable<IAssociationLink> GetMatchingAssociationLinks(IIdObject sourceId, QualifiedName qualifiedName);

        /// <summary>
        /// Generic counterpart of GetModel, constrained to reference types.
        /// </summary>
        TModel GetModel<TModel>(IIdObject idObject) where TModel : class;

        /// <summary>
        /// Generic counterpart of GetModelCollection that yields items typed as TServiceObjectType.
        /// </summary>
        IEnumerable<TServiceObjectType> GetModelCollection<TServiceObjectType>(Uri uri);

        IServiceObjectReadOnlyCollection GetChildCollection(IServiceObject serviceObject, QualifiedName qualifiedName);

        void LoadAssociationCollection(IAtomAssociationLinkBase linkToAssociationList);

        /// <summary>
        /// Overload that takes an association link in place of a qualified name, with the source id
        /// second.
        /// </summary>
        IEnumerable<IAssociationLink> GetMatchingAssociationLinks(IAtomAssociationLinkBase associationLink, IIdObject sourceId);

        IServiceObjectReadOnlyCollection GetAssociationCollection(IServiceObject serviceObject, QualifiedName qualifiedName);

        IEnumerable<IAssociationLink> GetBidirectionalAssociationLink(IUnidirectionalAtomAssociationLink unidirectionalAtomAssociationLink);
    }
}
