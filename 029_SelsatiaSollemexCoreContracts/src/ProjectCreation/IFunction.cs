using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    /// <summary>
    /// Defines the function entity that is referenced within the project.
    /// </summary>
    public interface IFunction : IEntityItemBase, IParameterHost, IReferencesHost
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        int IconId { get; }

        /// <summary>
        /// Gets the type URN.
        /// </summary>
        string TypeUrn { get; }

        /// <summary>
        /// Gets the channel type URN.
        /// </summary>
        string ChannelTypeUrn { get; }

        /// <summary>
        /// Gets the datapoint views that are linked within to the linked channel.
        /// </summary>
        IEnumerable<IDatapointView> DatapointViews { get; }
    }
}
