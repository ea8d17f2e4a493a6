/*
 * Contract for creating an association for a target service object in the collection at a given
 * URI.
 */
using System;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations
{
    public interface IAssociationOperations
    {
        void Create(IServiceObject target, Uri collectionUri);
    }
}
