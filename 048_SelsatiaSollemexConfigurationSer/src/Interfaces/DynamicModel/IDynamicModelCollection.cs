/*
 * Describes a read-only service-object collection that can still create members from a template,
 * optionally through a named operation URI, and delete, duplicate or clear them, with access to
 * its service connector.
 */
using System;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel
{
    public interface IDynamicModelCollection : IServiceObjectReadOnlyCollection
    {
        Uri BaseUri { get; }
        IDynamicTemplate GetTemplate();
        
        IServiceObject Create(IDynamicTemplate template);

        IServiceConnector ServiceConnector { get; }

        IServiceObject CreateWithOperation(IDynamicTemplate template, string operationUri);
        /// <summary>
        /// The new modifier hides any same-signature indexer inherited from
        /// IServiceObjectReadOnlyCollection.
        /// </summary>
        new IServiceObject this[int index] { get; }

        void Delete(IServiceObject child);
        void Duplicate(IServiceObject model);
        void Clear();
    }
}
