/*
 * Provides shared helpers for association operations. One helper checks a source and target
 * against two types in either order. An Associate helper runs a repository association action and
 * saves, or logs an error when either end is null. The ordered overload builds an action that also
 * passes a predecessor index, and both overloads end in the same null check and save.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using log4net;
using System;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Selsatia.Sollemex.Core.Project.ProjectCreation.CreateAssociationOperations
{
    public abstract class CreateAssociationOperationBase
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(CreateAssociationOperationBase));

        /// <summary>
        /// True when the pair matches the two types in either order. For example, a location source
        /// with a component target passes, and so does a component source with a location target.
        /// </summary>
        protected static bool VerifyAssociationTargets<TSource, TTarget>(IServiceObject source, IServiceObject target)
            where TSource : class, IServiceObject
            where TTarget : class, IServiceObject
        {
            return source is TSource && target is TTarget ||
                   source is TTarget && target is TSource;
        }

        protected static void Associate<TSource, TTarget>(IRepository repository, TSource source, TTarget target, QualifiedName qualifiedName, ISmartIndex predecessor)
            where TSource : IEntityModel
            where TTarget : IEntityModel
        {
            Associate(repository, source, target, qualifiedName, repo => repo.CreateAssociation(source, target, qualifiedName, predecessor, null));
        }

        protected static void Associate<TSource, TTarget>(IRepository repository, TSource source, TTarget target, QualifiedName qualifiedName, Action<IRepository> createAssoc = null)
            where TSource : IEntityModel
            where TTarget : IEntityModel
        {
            // Without a caller-supplied action, falls back to the three-argument
            // CreateAssociation.
            var createAssocForRepo = createAssoc ?? (repo => repo.CreateAssociation(source, target, qualifiedName));
            if (source != null && target != null)
            {
                createAssocForRepo(repository);
                // Changes are saved once for each single association, right after the action runs.
                repository.SaveChanges();

                return;
            }

            // Nothing is created or saved here. The failure is only logged with each end's entity
            // name and runtime type, or "null".
            Log.Error("Unable ot create association for " + (source?.EntityName ?? "null") + " (" + source?.GetType().Name + ") and " + (target?.EntityName ?? "null") + " (" + target?.GetType().Name + ").");
        }
    }
}
