/*
 * Contract for building a synchronized collection of service objects from association links, one
 * atom association link, a main association collection and a source id.
 */
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations
{
    
    public interface IAssociationCollectionFactory
    {
        ISynchronizedCollection<IServiceObject> Create(IEnumerable<IAssociationLink> associationLinkCollection, IAtomAssociationLinkBase associationLink, IAssociationModelCollection mainCollection, IIdObject sourceId);
    }
}
