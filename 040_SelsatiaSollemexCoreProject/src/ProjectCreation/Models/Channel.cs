/*
 * Holds one channel of converted project data: its id, type URN, datapoints and parameters. All of
 * these are set only from within this assembly.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;

namespace Selsatia.Sollemex.Core.Project.ProjectCreation.Models
{
    public class Channel : IChannel
    {
        public int Id { get; internal set; }

	    public string TypeUrn { get; internal set; }

		public IEnumerable<IDatapoint> Datapoints { get; internal set; }

		public IEnumerable<IParameter> Parameters { get; internal set; }
    }
}
