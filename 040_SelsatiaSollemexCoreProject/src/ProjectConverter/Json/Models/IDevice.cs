using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Json.Models
{
    /// <summary>
    /// Represents a device within the configuration object.
    /// </summary>
    public interface IDevice
    {
        /// <summary>
        /// Gets the id of the device.
        /// </summary>
        int? Id { get; }

        /// <summary>
        /// Gets the pakage id of the device. F.e. 5WG1 123-2AB12.
        /// </summary>
        string PackageId { get; }

        /// <summary>
        /// Gets the reference ids the device is referenced by.
        /// </summary>
        IEnumerable<int> RefIds { get; }

        /// <summary>
        /// Gets the components of that device.
        /// </summary>
        IEnumerable<IComponent> Components { get; }
    
    }
}
