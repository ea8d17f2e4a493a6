namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    using System.Collections.Generic;

    /// <summary>
    /// Describes a KNX terminal scene.
    /// </summary>
    public interface IScene
    {
        /// <summary>
        /// Gets the id.
        /// </summary>
        int? Id { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets the type identifier.
        /// </summary>
        int? TypeId { get; }

        /// <summary>
        /// Gets the collection of group addresses.
        /// </summary>
        IEnumerable<IGroupAddress> GroupAddresses { get; }
    }
}
