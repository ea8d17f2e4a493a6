/*
 * Carries a component's name, device package id, URN and optional hardware id through drag and
 * drop as a serializable object that cannot change after construction. GetObjectData and the
 * protected constructor build their keys from the property names with PropertyNameResolver. Both
 * sides therefore agree as long as the properties keep their names.
 */
namespace Selsatia.Sollemex.Core.DragDropTransferObjects
{
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.DragDrop;
    using Selsatia.Sollemex.Universal.Helper;
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// TransferObject to move a deviceModel in wpf drag & drop scenarios 
    /// </summary>
    [Serializable]
    public class ComponentTransferObject : IComponentTransferObject
    {
        /// <summary>
        /// hardwareId defaults to null, and in that case null is what gets serialized.
        /// </summary>
        public ComponentTransferObject(string componentName, string devicePackageId, string componentUrn, string hardwareId = null)
        {
            this.DevicePackageId = devicePackageId;
            this.Name = componentName;
            this.ComponentUrn = componentUrn;
            this.HardwareId = hardwareId;
        }

        /// <summary>
        /// Reads the four values back under the same property-name keys GetObjectData writes;
        /// values are looked up by key, so the order of reads does not matter.
        /// </summary>
        protected ComponentTransferObject(SerializationInfo info, StreamingContext context)
        {
            this.Name = info.GetString(PropertyNameResolver.GetPropertyName(() => Name));
            this.DevicePackageId = info.GetString(PropertyNameResolver.GetPropertyName(() => DevicePackageId));
            this.ComponentUrn = info.GetString(PropertyNameResolver.GetPropertyName(() => ComponentUrn));
            this.HardwareId = info.GetString(PropertyNameResolver.GetPropertyName(() => HardwareId));
        }

        public string ComponentUrn { get; }
        public string HardwareId { get; }
        public string DevicePackageId { get; }
        public string Name { get; }

        /// <summary>
        /// Writes all four properties, including a null HardwareId, so the protected constructor
        /// finds every key it reads.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(PropertyNameResolver.GetPropertyName(() => Name), this.Name);
            info.AddValue(PropertyNameResolver.GetPropertyName(() => DevicePackageId), this.DevicePackageId);
            info.AddValue(PropertyNameResolver.GetPropertyName(() => ComponentUrn), this.ComponentUrn);
            info.AddValue(PropertyNameResolver.GetPropertyName(() => HardwareId), this.HardwareId);
        }
    }
}
