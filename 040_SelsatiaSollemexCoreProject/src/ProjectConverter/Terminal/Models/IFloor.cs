namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    using System.Collections.Generic;

    /// <summary>
    /// Describes a KNX terminal floor.
    /// </summary>
    public interface IFloor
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
        /// Gets the level.
        /// </summary>
        int? Level { get; }

        /// <summary>
        /// Gets the distribution box.
        /// </summary>
        int? DistributionBox { get; }

        /// <summary>
        /// Gets the rooms.
        /// </summary>
        IEnumerable<IRoom> Rooms { get; }
    }
}
