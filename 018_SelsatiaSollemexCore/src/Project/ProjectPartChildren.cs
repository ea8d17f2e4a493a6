/*
 * Resolves collections that belong to the current project's default project part. GetCollectionUri
 * asks that part, when it is an IDynamicModel, for the URI of a named collection.
 * GetModelCollection then loads the collection at that URI from the object cache.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Core.Project
{
    public class ProjectPartChildren : IProjectPartChildren
    {
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IObjectCacheFacade objectCache;

        public ProjectPartChildren(ICurrentProjectProvider projectProvider, IObjectCacheFacade objectCache)
        {
            this.currentProjectProvider = projectProvider;
            this.objectCache = objectCache;
        }

        public IServiceObjectReadOnlyCollection GetModelCollection(QualifiedName collection)
        {
            return this.objectCache.GetModelCollection(this.GetCollectionUri(collection));
        }

        public Uri GetCollectionUri(QualifiedName collection)
        {
            var currentProjectPart = this.currentProjectProvider.GetDefaultProjectPart() as IDynamicModel;
            if (currentProjectPart != null)
            {
                return currentProjectPart.GetUri(collection);
            }
            // When the default part is null or is not an IDynamicModel, the result is null, and
            // GetModelCollection passes that null on to the cache.
            return null;
        }


        public IEnumerable<T> GetAddressInformationsCollection<T>(QualifiedName qualifiedName)
        {
            // Always reads the AddressInformation collection and keeps only the items of type T.
            return this.GetModelCollection(QualifiedName.AddressInformation).OfType<T>();
        }
    }
}
