/*
 * Yields the function models that are not found in the cache of a freshly created repository and
 * that pass an optional predicate.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using System.Collections.Generic;
using System;

namespace Selsatia.Sollemex.Modules.Visualization.Operations.Merger.Function
{
    internal class FunctionRetriever : IFunctionRetriever
    {
        private readonly IRepositoryFactory repoFactory;

        public FunctionRetriever(IRepositoryFactory repoFactory)
        {
            this.repoFactory = repoFactory;
        }

        /// <summary>
        /// As an iterator, the repository is created on the first MoveNext and disposed when
        /// enumeration ends or the enumerator is disposed; enumerating the result twice creates two
        /// repositories.
        /// </summary>
        public IEnumerable<IFunctionModel> GetNewFunctions(IEnumerable<IFunctionModel> getEntities, Predicate<IFunctionModel> filter = null)
        {
            using (var repo = repoFactory.CreateRepository())
            {
                foreach (var cabifEntity in getEntities)
                {
                    if (repo.GetCachedModelById<IFunctionModel>(cabifEntity?.Id?.Id) == null)
                    {
                        // A null filter becomes an accept-all predicate.
                        filter = filter ?? (functionModel => true);
                        if (filter(cabifEntity)) { yield return cabifEntity; }
                    }
                }
            }
        }
    }
}
