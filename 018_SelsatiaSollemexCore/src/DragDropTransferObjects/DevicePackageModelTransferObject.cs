/*
 * Carries a device package id and a display name through drag and drop, serializing both under
 * keys derived from their property names.
 */
namespace Selsatia.Sollemex.Core.DragDropTransferObjects
{
    using Selsatia.Sollemex.Core.Contracts.DragDrop;
    using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
    using System;
    using System.Runtime.Serialization;
    using System.Text;
    using Selsatia.Sollemex.Universal.Helper;

    /// <summary>
    /// TransferObject to move a deviceModel in wpf drag & drop scenarios 
    /// </summary>
    [Serializable]
    public class DevicePackageModelTransferObject : IDevicePackageModelTransferObject
    {
        /// <summary>
        /// Parameter order is id first, then name, which matches TransferObjectFactory.Create(id,
        /// name).
        /// </summary>
        public DevicePackageModelTransferObject(string devicePackageId, string name)
        {
            this.Name = name;
            this.DevicePackageId = devicePackageId;
        }

        protected DevicePackageModelTransferObject(SerializationInfo info, StreamingContext context)
        {
            this.Name = info.GetString(PropertyNameResolver.GetPropertyName(() => Name));
            this.DevicePackageId = info.GetString(PropertyNameResolver.GetPropertyName(() => DevicePackageId));
        }
        
        /// <summary>
        /// Both properties stay writable after construction, unlike the component and function
        /// transfer objects.
        /// </summary>
        public string DevicePackageId { get; set; }
        public string Name { get; set; }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(PropertyNameResolver.GetPropertyName(() => Name), this.Name);
            info.AddValue(PropertyNameResolver.GetPropertyName(() => DevicePackageId), this.DevicePackageId);
        }
    }
}
