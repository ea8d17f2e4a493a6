/*
 * Carries a device function through drag and drop: the device package id, the function URN, a
 * channel type id and the physical device's id object. Values are set once, either by the public
 * constructor or during deserialization. Serialization keys come from the property names through
 * PropertyNameResolver, so GetObjectData and the protected constructor must name the same
 * properties.
 */
namespace Selsatia.Sollemex.Core.DragDropTransferObjects
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.DragDrop;
    using Selsatia.Sollemex.Universal.Helper;
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class DeviceFunctionTransferObject : IDeviceFunctionTransferObject
    {
        public DeviceFunctionTransferObject(string devicePackageId, string functionUrn, string channelTypeId, IIdObject physicalDeviceId)
        {
            this.DevicePackageId = devicePackageId;
            this.FunctionUrn = functionUrn;
            this.ChannelTypeId = channelTypeId;
            this.PhysicalDeviceId = physicalDeviceId;
        }

        /// <summary>
        /// The physical device id is requested as IdObject and cast to it, so the stored value must
        /// be an IdObject for deserialization to succeed.
        /// </summary>
        protected DeviceFunctionTransferObject(SerializationInfo info, StreamingContext context)
        {
            this.DevicePackageId = info.GetString(PropertyNameResolver.GetPropertyName(() => DevicePackageId));
            this.FunctionUrn = info.GetString(PropertyNameResolver.GetPropertyName(() => FunctionUrn));
            this.ChannelTypeId = info.GetString(PropertyNameResolver.GetPropertyName(() => ChannelTypeId));
            this.PhysicalDeviceId = (IdObject)info.GetValue(PropertyNameResolver.GetPropertyName(() => PhysicalDeviceId), typeof(IdObject));
        }

        public string FunctionUrn { get; private set; }
        public string ChannelTypeId { get; private set; }
        public string DevicePackageId { get; private set; }
        public string Name { get; private set; }

        public IIdObject PhysicalDeviceId { get; private set; }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(PropertyNameResolver.GetPropertyName(() => DevicePackageId), this.DevicePackageId);
            info.AddValue(PropertyNameResolver.GetPropertyName(() => FunctionUrn), this.FunctionUrn);
            info.AddValue(PropertyNameResolver.GetPropertyName(() => ChannelTypeId), this.ChannelTypeId);
            // Stored through its interface type; reading it back expects the concrete IdObject.
            info.AddValue(PropertyNameResolver.GetPropertyName(() => PhysicalDeviceId), this.PhysicalDeviceId);
        }
    }
}
