/*
 * Holds a device's capabilities in three name-keyed dictionaries: component versions, component
 * capabilities with their constraint values, and components. Lookups return null or a default when
 * a name is missing. AddCapabilities merges another instance's entries into these dictionaries.
 */
namespace Selsatia.Sollemex.Core.Device
{
    using System;
    using System.Collections.Generic;
    using Selsatia.Sollemex.Core.Contracts.Device.Capability;
    using Selsatia.Sollemex.Universal.Version;

    public class DeviceCapability : IDeviceCapability
    {
        public DeviceCapability()
        {
            this.ComponentCapabilities = new Dictionary<string, ComponentCapability>();
            this.Versions = new Dictionary<string, IVersion>();
            this.Components = new Dictionary<string, Component>();
        }

        /// <summary>
        /// Unlike the other two dictionaries, this one has a public setter and may be replaced or
        /// set to null. GetComponentVersion allows for the null case.
        /// </summary>
        public IDictionary<string, IVersion> Versions { get; set; }

        public IDictionary<string, ComponentCapability> ComponentCapabilities { get; private set; }

        public IDictionary<string, Component> Components { get; private set; }

        public IVersion GetComponentVersion(string name)
        {
            IVersion retVal = null;
            if (this.Versions != null && this.Versions.ContainsKey(name))
            {
                retVal = this.Versions[name];
            }

            return retVal;
        }

        /// <summary>
        /// Returns default(T) when the component or the key is missing. A found value goes through
        /// Convert.ChangeType; for example, a constraint stored as the text "5" and read as int
        /// gives 5.
        /// </summary>
        public T GetComponentContraint<T>(string component, string key)
            where T : struct
        {
            T retVal;
            retVal = default(T);

            ComponentCapability componentCapabilitys;
            if (this.ComponentCapabilities.TryGetValue(component, out componentCapabilitys)
                && componentCapabilitys.Constraints.ContainsKey(key))
            {
                var value = (T)Convert.ChangeType(componentCapabilitys.Constraints[key], typeof(T));
                return value;
            }

            return retVal;
        }

        /// <summary>
        /// Entries are added, never overwritten. A name already present in any dictionary makes Add
        /// throw, and the dictionaries merged before that point keep their new entries.
        /// </summary>
        public void AddCapabilities(IDeviceCapability deviceCapability)
        {
            foreach (var componentCapability in deviceCapability.ComponentCapabilities)
            {
                this.ComponentCapabilities.Add(componentCapability);
            }

            foreach (var version in deviceCapability.Versions)
            {
                this.Versions.Add(version);
            }

            foreach (var component in deviceCapability.Components)
            {
                this.Components.Add(component);
            }
        }

        public void Clear()
        {
            this.Versions.Clear();
            this.ComponentCapabilities.Clear();
            this.Components.Clear();
        }
    }
}
