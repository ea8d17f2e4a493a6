using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// A service that works on one part of the project (alarm system, door communication ...).
    /// </summary>
    public interface IProjectPartService
    {
        /// <summary>
        /// The project part, or null while the project has none of this kind.
        /// </summary>
        IProjectPartModel ProjectPart { get; }

        SystemTypeEnum SystemType { get; }
    }
}
