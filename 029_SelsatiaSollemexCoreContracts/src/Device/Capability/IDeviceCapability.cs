using Selsatia.Sollemex.Universal.Version;
using System.Collections.Generic;
namespace Selsatia.Sollemex.Core.Contracts.Device.Capability
{
    /// <summary>
    /// Defines a device capability behaviour.
    /// </summary>
    /// <since>2.0.0</since>
    public interface IDeviceCapability
    {
        /// <summary>
        /// A component name to a version. 1-n
        /// </summary>
        IDictionary<string, IVersion> Versions { get; set; }

        /// <summary>
        /// Both maps are read-only references; callers fill them rather than replace them.
        /// </summary>
        IDictionary<string, ComponentCapability> ComponentCapabilities { get; }

        IDictionary<string, Component> Components { get; }

        /// <summary>
        /// Looks up the version of one component by name, as held in Versions.
        /// </summary>
        IVersion GetComponentVersion(string name);

        /// <summary>
        /// Gets a component capability value for the given component and key.
        /// </summary>
        /// <typeparam name="T">
        /// Has to be a <see cref="System.ValueType"/> otherwise it will be null.
        /// </typeparam>
        T GetComponentContraint<T>(string component, string key) where T : struct;

        /// <summary>
        /// Merges another capability set into this one; Clear empties it.
        /// </summary>
        void AddCapabilities(IDeviceCapability deviceCapability);

        void Clear();
    }
}
