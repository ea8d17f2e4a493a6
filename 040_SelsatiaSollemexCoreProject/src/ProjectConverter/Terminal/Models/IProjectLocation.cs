namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    using System.Collections.Generic;

    /// <summary>
    /// Describes a KNX terminal location.
    /// </summary>
    public interface IProjectLocation
    {
        /// <summary>
        /// Gets the identifier.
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
        /// Gets the kind indentifier.
        /// </summary>
        int? KindId { get; }

        /// <summary>
        /// Gets the touchpanel identifier.
        /// </summary>
        int? TouchpanelId { get; }

        /// <summary>
        /// Gets the ceiling identifier.
        /// </summary>
        int? CeilingTypeId { get; }

        /// <summary>
        /// Gets a value indicating whether extended configuration is allowed.
        /// </summary>
        bool? ExtendedConfiguration { get; }

        /// <summary>
        /// Gets a value indicating whether the locations are configured daylight dependend.
        /// </summary>
        bool? DaylightDependend { get; }

        /// <summary>
        /// Gets the devices.
        /// </summary>
        IEnumerable<IDevice> Devices { get; }
    }
}
