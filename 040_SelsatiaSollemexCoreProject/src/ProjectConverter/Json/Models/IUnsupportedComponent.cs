namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Json.Models
{
    /// <summary>
    /// Represents a component whose type name is not supported. It carries the offline component
    /// data as well.
    /// </summary>
    public interface IUnsupportedComponent : IOfflineComponent
    {
        /// <summary>
        /// Gets the type name of the component which is not represented.
        /// </summary>
        string TypeName { get; }

        /// <summary>
        /// Gets the tool version of the project.
        /// </summary>
        string Version { get; }
    }
}
