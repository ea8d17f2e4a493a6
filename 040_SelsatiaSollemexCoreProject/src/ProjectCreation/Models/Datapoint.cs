/*
 * Internal base datapoint with an id, a name and referenced ids. The KNX datapoint type derives
 * from it.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Project.ProjectCreation.Models
{
    internal class Datapoint : Contracts.ProjectCreation.IDatapoint
    {
        public int Id { get; internal set; }
	    public string Name { get; internal set; }
		public IEnumerable<int> RefIds { get; internal set; }
    }
}
