namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    using System.Collections.Generic;

    /// <summary>
    /// Describes a KNX terminal room.
    /// </summary>
    public interface IRoom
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
        /// Gets the width.
        /// </summary>
        double? Width { get; }

        /// <summary>
        /// Gets the height.
        /// </summary>
        double? Height { get; }

        /// <summary>
        /// Gets the length.
        /// </summary>
        double? Length { get; }

        /// <summary>
        /// Gets the star category identifier.
        /// </summary>
        int? StarCategoryId { get; }

        /// <summary>
        /// Gets the room switch range.
        /// </summary>
        IRoomSwitch Switch { get; }

        /// <summary>
        /// Gets the functions.
        /// </summary>
        IEnumerable<IFunction> Functions { get; }

        /// <summary>
        /// Gets the locations.
        /// </summary>
        IEnumerable<IProjectLocation> Locations { get; }
    }
}
