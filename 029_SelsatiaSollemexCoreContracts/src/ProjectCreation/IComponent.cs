using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    /// <summary>
    /// Defines the component entity that is referenced within the project.
    /// </summary>
    public interface IComponent : IEntityItemBase, IChannelHost, IChannelRefHost, IParameterHost, IReferencesHost
    {
        /// <summary>
        /// Gets the type URN.
        /// </summary>
        string TypeUrn { get; }

        /// <summary>
        /// Gets the sub components that are linked within the component.
        /// </summary>
        IEnumerable<ISubComponent> SubComponents { get; }
    }
}
