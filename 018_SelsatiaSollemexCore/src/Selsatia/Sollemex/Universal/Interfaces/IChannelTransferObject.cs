/*
 * Declares a transfer object that carries a channel view template model and also supports custom
 * serialization through ISerializable.
 */
using System.Runtime.Serialization;

namespace Selsatia.Sollemex.Universal.Interfaces
{
    using Selsatia.Sollemex.Universal.Interfaces.DragDropTransferMechanism;
    using Selsatia.Sollemex.Universal.Interfaces.DragDrop;

    public interface IChannelTransferObject : ITransferObject, ISerializable
    {
        IChannelViewTemplateModel Model { get; }
    }
}
