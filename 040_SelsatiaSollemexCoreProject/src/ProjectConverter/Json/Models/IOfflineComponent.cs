using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Json.Models
{
    /// <summary>
    /// Represents a component that is listed in the configuration but cannot be represented.
    /// </summary>
    public interface IOfflineComponent
    {
		/// <summary>
		/// Gets the bus address of this component.
		/// </summary>
		string BusAddress { get; }

        /// <summary>
        /// Gets all referenced ids which belong to this device.
        /// </summary>
        IEnumerable<int> RefIds { get; }
    }
}
