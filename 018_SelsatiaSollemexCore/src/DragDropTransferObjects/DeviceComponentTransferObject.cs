/*
 * Wraps a device component model for drag and drop, carrying the model together with its product
 * name. GetObjectData writes both values under the keys Name and Model, and the protected
 * serialization constructor reads them back under the same keys, so the key strings on both sides
 * must stay in step.
 */
using System;
using System.Runtime.Serialization;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Interfaces.DragDropTransferMechanism;

namespace Selsatia.Sollemex.Core.DragDropTransferObjects
{
    [Serializable]
    public class DeviceComponentTransferObject : IDeviceComponentTransferObject
    {
        private readonly string name;

        public DeviceComponentTransferObject(IDeviceComponentModel model)
        {
            Model = model;
            // The name is copied once at construction, so later changes to the model's product
            // name never reach Name. A model whose ProductInformation is null throws here.
            name = model.ProductInformation.ProductName;
        }

        //Deserialization ctor
        protected DeviceComponentTransferObject(SerializationInfo info, StreamingContext context)
        {
            name = info.GetString("Name");
            Model = (IDeviceComponentModel)info.GetValue("Model", typeof(IDeviceComponentModel));
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public IDeviceComponentModel Model { get; private set; }

        //Serializiation
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Name", Name);
            info.AddValue("Model", Model);
        }
    }
}
