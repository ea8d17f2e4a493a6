namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Models
{
    /// <summary>
    /// Describes a location model.
    /// </summary>
    public interface ILocation
    {
        /// <summary>
        /// Gets the unique identifier of a <see cref="ILocation"/>.
        /// </summary>
        int? Id { get; }

        /// <summary>
        /// Gets the name of a source <see cref="ILocation"/>.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the type of a source <see cref="ILocation"/>.
        /// </summary>
        string Type { get; }

        /// <summary>
        /// Gets the icon identifier of a <see cref="ILocation"/>.
        /// </summary>
        int? IconId { get; }

        /// <summary>
        /// Gets the child locations of a <see cref="ILocation"/>.
        /// </summary>
        ILocation[] Locations { get; }

        /// <summary>
        /// Gets the devices of a <see cref="ILocation"/>.
        /// </summary>
        IDevice[] Devices { get; }

        /// <summary>
        /// Gets the functions of a <see cref="ILocation"/>.
        /// </summary>
        IFunction[] Functions { get; }
    }
}
