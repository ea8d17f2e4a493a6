using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    /// <summary>
    /// Defines the datapoint entity that is referenced within the project.
    /// </summary>
    public interface IDatapoint : IEntityItemBase, IReferencesHost
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        string Name { get; }
    }
}
