namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Models
{
    using System;

    /// <summary>
    /// Describes a project template configuration.
    /// </summary>
    public interface IConfiguration
    {
        /// <summary>
        /// Gets the file format version.
        /// </summary>
        Version FileFormatVersion { get; }

        /// <summary>
        /// Gets the export tool name.
        /// </summary>
        string ExportToolName { get; }

        /// <summary>
        /// Gets the export tool version.
        /// </summary>
        string ExportToolVersion { get; }

        /// <summary>
        /// Gets the export tool manufacturer.
        /// </summary>
        string ExportToolManufacturer { get; }

        /// <summary>
        /// Gets the minimum GDS-Package version.
        /// </summary>
        Version ObvobexMinVersion { get; }

        /// <summary>
        /// Gets the project name.
        /// </summary>
        string ProjectName { get; }

        /// <summary>
        /// Gets the global configuration of the project.
        /// </summary>
        IProjectSettings Settings { get; }

        /// <summary>
        /// Gets all locations.
        /// </summary>
        ILocation[] Locations { get; }

        /// <summary>
        /// Gets the users of an visualization client.
        /// </summary>
        IUser[] Users { get; }

        /// <summary>
        /// Gets the global datapoints.
        /// </summary>
        IDatapoint[] Datapoints { get; }
    }
}
