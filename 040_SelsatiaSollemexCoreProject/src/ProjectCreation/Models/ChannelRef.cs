/*
 * Holds a channel reference: its own id, a referenced id and parameters. The setters are limited
 * to this assembly.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Project.ProjectCreation.Models
{
    public class ChannelRef : Contracts.ProjectCreation.IChannelRef
    {
		public int Id { get; internal set; }

	    public int RefId { get; internal set; }

        public IEnumerable<Contracts.ProjectCreation.IParameter> Parameters { get; internal set; }
    }
}
