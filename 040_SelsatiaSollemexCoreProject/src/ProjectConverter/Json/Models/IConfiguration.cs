using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Json.Models
{
    /// <summary>
    /// Represents the configuration object in the exported object.
    /// </summary>
    public interface IConfiguration
    {
        /// <summary>
        /// Gets the project settings, or null when the configuration has none.
        /// </summary>
        IProjectSettings Settings { get; }

        /// <summary>
        /// Gets all devices.
        /// </summary>
        IEnumerable<IDevice> Devices { get; }

        /// <summary>
        /// Gets all typed element on the highest level.
        /// </summary>
        IEnumerable<ITypedElement> TypedElements { get; }

        /// <summary>
        /// Gets all components that cannot be represented.
        /// </summary>
        IEnumerable<IOfflineComponent> OfflineComponents { get; }

        /// <summary>
        /// Gets all components whose Typname is not compatible with the sollemex.
        /// </summary>
        IEnumerable<IUnsupportedComponent> UnsupportedComponents { get; }
    }
}
