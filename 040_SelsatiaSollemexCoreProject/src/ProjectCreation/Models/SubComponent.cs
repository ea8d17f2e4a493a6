/*
 * Models a subcomponent with the same fields as a component except for nested subcomponents, so
 * nesting stops at this level. Setters are internal to this assembly.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;

namespace Selsatia.Sollemex.Core.Project.ProjectCreation.Models
{
    public class SubComponent : ISubComponent
    {
        public int Id { get; internal set; }

	    public string TypeUrn { get; internal set; }

		public IEnumerable<IParameter> Parameters { get; internal set; }

		public IEnumerable<IChannel> Channels { get; internal set; }

        public IEnumerable<IChannelRef> ChannelRefs { get; internal set; }

		public IEnumerable<int> RefIds { get; internal set; }
    }
}
