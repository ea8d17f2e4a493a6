using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects.Merge;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Core.Project.Merge
{
    /// <summary>
    /// Merges user data only when the remote copy is strictly newer than the local one.
    /// </summary>
    public class ProjectUserDataEntityMerger : IProjectUserDataEntityMerger
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger("ProjectUserDataEntityMerger");

        /// <summary>
        /// Updates the user data model of the local data tree with the given entity from the remote data tree if the latter is newer.
        /// </summary>
        /// <typeparam name="TModel">The type of the model.</typeparam>
        /// <param name="remoteEntity">Entity from the remote data tree.</param>
        /// <param name="localEntity">Entity from the local data tree.</param>
        /// <param name="updateEntity">Call the merge desired update function on <paramref name="localEntity"/></param>
        /// <param name="clonedEntity">Optional: Call the merge desired update function on <paramref name="clonedEntity"/></param>
        /// <returns>True if at least one user data model was updated.</returns>
        public bool UpdateUserDataModel<TModel>(TModel remoteEntity, TModel localEntity, Action<TModel> updateEntity, TModel clonedEntity = null) where TModel : class, IEntityModel
        {
            // Null on either side, or equal timestamps, means no update and a false return.
            if (localEntity != null && remoteEntity != null && localEntity.LastModified < remoteEntity.LastModified)
            {
                Log.Debug("Updated " + remoteEntity.EntityName + ".");
                if (clonedEntity != null)
                {
                    // When a clone is given, only the clone is updated and localEntity stays
                    // unchanged.
                    updateEntity?.Invoke(clonedEntity);
                }
                else
                {
                    updateEntity?.Invoke(localEntity);
                }

                // Returns true even when updateEntity is null and nothing was invoked.
                return true;
            }

            // Falls back to a fixed label when the remote entity is null.
            Log.Debug("Entity " + (remoteEntity?.EntityName ?? "unknown entity") + " was not updated.");
            return false;
        }
    }
}
