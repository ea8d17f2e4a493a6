/*
 * Describes a serializable drag source that carries a model template as an untyped object.
 */
using System.Runtime.Serialization;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel
{
    public interface IDynamicViewModelTemplate : IDragSource, ISerializable
    {
        object ModelTemplate { get; }
    }
}
