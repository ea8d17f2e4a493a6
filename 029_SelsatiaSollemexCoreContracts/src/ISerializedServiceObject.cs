/*
 * Service object that can also act as a drag-and-drop transfer object and be serialized, and that
 * exposes its source type as a string.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using System.Runtime.Serialization;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface ISerializedServiceObject : ITransferObject, ISerializable, IServiceObject
    {
        string SourceType { get; }
    }
}
