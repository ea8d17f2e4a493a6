/*
 * Drag-and-drop transfer object that identifies a discovered device by Uid; ISerializable lets
 * implementations control their serialized form.
 */
using System.Runtime.Serialization;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;

namespace Selsatia.Sollemex.Core.Contracts.DragDrop
{
    public interface IDiscoveredDeviceTransferObject : ITransferObject, ISerializable
    {
        string Uid { get; set; }
    }
}
