/*
 * Models a converted component with its id, type URN, parameters, channels, channel references,
 * nested subcomponents and referenced ids. The internal setters mean instances are filled in only
 * by code in this assembly.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;

namespace Selsatia.Sollemex.Core.Project.ProjectCreation.Models
{
    public class Component : IComponent
    {
        public int Id { get; internal set; }

	    public string TypeUrn { get; internal set; }

		public IEnumerable<IParameter> Parameters { get; internal set; }

		public IEnumerable<IChannel> Channels { get; internal set; }

		public IEnumerable<IChannelRef> ChannelRefs { get; internal set; }

        public IEnumerable<ISubComponent> SubComponents { get; internal set; }

		public IEnumerable<int> RefIds { get; internal set; }
    }
}
