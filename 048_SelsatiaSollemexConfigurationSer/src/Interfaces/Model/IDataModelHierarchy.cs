/*
 * Contract mapping model ids to their association links and collection URIs. AddUris records URIs
 * from a syndication item, Remove drops one entity, and Reset takes no arguments.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Syndication;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model
{
    public interface IDataModelHierarchy
    {
        IUnidirectionalAtomAssociationLink GetAssociation(IIdObject modelId, QualifiedName qualifiedName);

        void AddUris(IIdObject modelId, SyndicationItem syndicationItem);

        Uri GetCollectionUri(IIdObject modelId, QualifiedName qualifiedName);

        IList<IAtomAssociationLinkBase> GetAllAssociations(IIdObject modelId);

        void Remove(IIdObject entityId);

        void Reset();

        /// <summary>
        /// Returns every child collection URI known for the model id.
        /// </summary>
        IEnumerable<Uri> GetAllChildCollections(IIdObject modelId);
    }
}
