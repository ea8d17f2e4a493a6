using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    /// <summary>
    /// Defines the channel entity that is referenced within the project.
    /// </summary>
    public interface IChannel : IEntityItemBase, IParameterHost
    {
        /// <summary>
        /// Gets the type URN.
        /// </summary>
        string TypeUrn { get; }

        /// <summary>
        /// Gets the datapoints that are linked within the channel.
        /// </summary>
        IEnumerable<IDatapoint> Datapoints { get; }
    }
}
