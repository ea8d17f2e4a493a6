/*
 * Holds a discovered device's uid as a drag-and-drop payload that can be serialized. Only Uid is
 * written and read, under the name the property-name resolver gives for Uid.
 */
namespace Selsatia.Sollemex.Core.DragDropTransferObjects
{
    using System;
    using System.Runtime.Serialization;
    using Contracts.DragDrop;
    using Universal.Helper;

    [Serializable]
    public class DiscoveredDeviceTransferObject : IDiscoveredDeviceTransferObject, ISerializable
    {
        public DiscoveredDeviceTransferObject(string uid)
        {
            this.Uid = uid;
        }

        /// <summary>
        /// This is the deserialization constructor, and Name is not part of the serialized data, so
        /// it stays null here.
        /// </summary>
        protected DiscoveredDeviceTransferObject(SerializationInfo info, StreamingContext context)
        {
            this.Uid = info.GetString(PropertyNameResolver.GetPropertyName(() => this.Uid));
        }

        public string Uid { get; set; }

        public string Name { get; private set; }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(PropertyNameResolver.GetPropertyName(() => this.Uid), this.Uid);
        }
    }
}
