using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// Ensures the entities modules rely on exist for a project.
    /// </summary>
    public interface IRequiredEntitiesManager
    {
        /// <summary>
        /// Brings the entire system into a state such that it "makes sense", e.g.  for each building exists at least one level, for each
        /// level exists at least one room, what the module in question might want to rely on.
        /// It's a kind of on the fly migration
        /// </summary>
        void EnsureRequiredEntitiesExist(IRepository repository, IIdObject projectId, bool alwaysCreate = false);

        /// <summary>
        /// The same, with a buffer shared by all managers of one update, so an entity one manager creates is reused by the next.
        /// </summary>
        void EnsureRequiredEntitiesExist(IRepository repository, IIdObject projectId, IRequiredEntitiesCreationBuffer buffer, bool alwaysCreate = false);
    }
}
