/*
 * Carries a device info model and its id object for drag and drop. GetObjectData writes both under
 * the keys "Model" and "ModelId", and the serialization constructor reads them back.
 */
using System;
using System.Runtime.Serialization;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.DragDropTransferObjects
{
    [Serializable]
    public class DeviceInfoTransferObject : IDeviceTransferObject
    {
        private readonly IDeviceInfo deviceInfo;
        private IIdObject modelId;

        public DeviceInfoTransferObject(IDeviceInfo deviceInfo, IIdObject modelId)
        {
            this.deviceInfo = deviceInfo;
            this.modelId = modelId;
        }

        protected DeviceInfoTransferObject(SerializationInfo info, StreamingContext context)
        {
            // The key strings here must match those written in GetObjectData, or GetValue cannot
            // find the entries.
            deviceInfo = (IDeviceInfo)info.GetValue("Model", typeof(IDeviceInfo));
            modelId = (IIdObject)info.GetValue("ModelId", typeof(IIdObject));
        }

        public IDeviceInfo Model
        {
            get
            {
                return deviceInfo;
            }
        }

        public IIdObject ModelId
        {
            get
            {
                return modelId;
            }
        }

        public string Name { get; private set; }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Both values are stored as objects, so the round trip depends on the concrete device
            // info and id types being serializable themselves.
            info.AddValue("ModelId", ModelId);
            info.AddValue("Model", Model);
        }
    }
}
