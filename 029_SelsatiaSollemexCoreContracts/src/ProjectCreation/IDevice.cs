using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    /// <summary>
    /// Defines device entity that are referenced by the project.
    /// </summary>
    public interface IDevice : IEntityItemBase, IReferencesHost
    {
        /// <summary>
        /// Gets the package id.
        /// </summary>
        string PackageId { get; }

        /// <summary>
        /// Gets the name of the device.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the components that are linked within the device.
        /// </summary>
        IEnumerable<IComponent> Components { get; }

        /// <summary>
        /// Gets the hardware channels that are linked within the device.
        /// </summary>
        IEnumerable<IChannel> Channels { get; }

        /// <summary>
        /// Gets the functions that are linked within the device.
        /// </summary>
        IEnumerable<IFunction> Functions { get; }
    }
}
