/*
 * Models a converted function with an id, icon id, name, its own type URN and a channel type URN.
 * It also holds datapoint views, parameters and referenced ids. Setters are internal to this
 * assembly.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;

namespace Selsatia.Sollemex.Core.Project.ProjectCreation.Models
{
    public class Function : IFunction
    {
        public int Id { get; internal set; }

	    public int IconId { get; internal set; }

	    public string Name { get; internal set; }

	    public string TypeUrn { get; internal set; }

	    public string ChannelTypeUrn { get; internal set; }

	    public IEnumerable<Contracts.ProjectCreation.IDatapointView> DatapointViews { get; internal set; }

		public IEnumerable<Contracts.ProjectCreation.IParameter> Parameters { get; internal set; }

	    public IEnumerable<int> RefIds { get; internal set; }
    }
}
