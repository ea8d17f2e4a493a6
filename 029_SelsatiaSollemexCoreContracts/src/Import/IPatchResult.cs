/*
 * Collects file names for merge changes in six categories: associations to add or delete, entities
 * to update, delete or merge, and merge actions to ignore. Each Add method corresponds to one of
 * the getters.
 */
namespace Selsatia.Sollemex.Core.Contracts.Import
{
    using System.Collections.Generic;
    public interface IPatchResult
    {
        IEnumerable<string> AssocsToAdd { get; }

        IEnumerable<string> MergeActionsToIgnore { get; }

        IEnumerable<string> EntitiesToUpdate { get; }

        IEnumerable<string> EntitiesToDelete { get; }

        IEnumerable<string> AssociationsToDelete { get; }

        IEnumerable<string> EntitiesToMerge { get; }

        void AddAssocsToAdd(string fileName);

        void AddEntitiesToUpdate(string fileName);

        void AddEntitiesToDelete(string fileName);

        /// <summary>
        /// Corresponds to AssociationsToDelete, whose name differs from this method's.
        /// </summary>
        void AddAssocsToDelete(string fileName);

        void AddMergeActionsToIgnore(string fileName);

        void AddEntitiesToMerge(string fileName);
    }
}
