/*
 * Decides whether an association has lost one of its ends. An end counts as deleted when its id is
 * missing from the repository's cached models and no AddEntity merge action is pending for it. The
 * repository, merge-action list and retriever are resolved lazily from the scope.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.AssociationComparison
{
    using System;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Commissioning;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Core.Contracts.Import;
    using Selsatia.Sollemex.Universal.Interfaces;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

    internal class AssociationEndVerification : IAssociationEndVerification
    {
        private readonly Lazy<IRepository> repository;
        private readonly Lazy<IMergeActionReadonlyList> mergeActions;
        private readonly Lazy<IEntityRetriever> retriever;

        public AssociationEndVerification(
            IRuntimeScope scope)
        {
            this.repository = new Lazy<IRepository>(scope.Resolve<IRepository>);
            this.mergeActions = new Lazy<IMergeActionReadonlyList>(scope.Resolve<IMergeActionReadonlyList>);
            this.retriever = new Lazy<IEntityRetriever>(scope.Resolve<IEntityRetriever>);
        }
        
        /// <summary>
        /// Only the first linked id missing from the cache decides the result, and later ids are
        /// not checked. For example, ids A (cached) and B (not cached, no AddEntity action) give
        /// true.
        /// </summary>
        public bool EndDeleted(IAssociationIdentity associationIdentity)
        {
            foreach (var id in associationIdentity.LinkedIds)
            {
                if (this.repository.Value.GetCachedModelById<IServiceObject>(id) == null)
                {
                    return this.EndWillBeAdded(retriever.Value.GetBy(id).Key) == false;
                }
            }

            return false;
        }

        private bool EndWillBeAdded(IKey channelviewKey)
        {
            var assoc = ActionType.AddEntity;

            // A null list or a missing action yields a null ActionType, which does not equal
            // AddEntity, so the result is false.
            return assoc.Equals(this.mergeActions.Value?[channelviewKey]?.ActionType);
        }
    }
}
