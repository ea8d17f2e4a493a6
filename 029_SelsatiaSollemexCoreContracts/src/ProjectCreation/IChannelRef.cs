using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    /// <summary>
    /// Defines an channel ref entity that is linked within a json import.
    /// </summary>
    public interface IChannelRef : IEntityItemBase, IParameterHost
    {
        /// <summary>
        /// Identifier of the referenced entity, as opposed to Id, which identifies this channel ref
        /// itself.
        /// </summary>
        int RefId { get; }
    }
}
