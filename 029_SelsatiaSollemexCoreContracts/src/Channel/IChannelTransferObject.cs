namespace Selsatia.Sollemex.Core.Contracts.Channel
{
    using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// used for transfering a channel template model to another location
    /// </summary>
    public interface IChannelTransferObject : ITransferObject, ISerializable
    {
        /// <summary>
        /// template model (from catalog)
        /// </summary>
        IChannelViewTemplateModel Model { get; }
    }
}
