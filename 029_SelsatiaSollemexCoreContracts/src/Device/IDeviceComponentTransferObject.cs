namespace Selsatia.Sollemex.Core.Contracts.Device
{
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
    using System.Runtime.Serialization;

    /// <summary>
    /// used for transfering a device model to another location
    /// </summary>
    public interface IDeviceComponentTransferObject : ITransferObject, ISerializable
    {
        /// <summary>
        /// device model
        /// </summary>
        IDeviceComponentModel Model { get; }
    }
}
