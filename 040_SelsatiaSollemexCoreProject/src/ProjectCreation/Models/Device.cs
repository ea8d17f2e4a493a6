/*
 * Models a converted device: its id, package id, name and referenced ids, plus its components,
 * channels and functions. The collections are exposed as sequences and filled only from this
 * assembly.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;

namespace Selsatia.Sollemex.Core.Project.ProjectCreation.Models
{
    public class Device : IDevice
    {
        public int Id { get; internal set; }
	    public string PackageId { get; internal set; }
		public string Name { get; internal set; }
		public IEnumerable<int> RefIds { get; internal set; }
		public IEnumerable<IComponent> Components { get; internal set; }
        public IEnumerable<IChannel> Channels { get; internal set; }
		public IEnumerable<IFunction> Functions { get; internal set; }
    }
}
