/*
 * Holds a datapoint view entry: its id, an index and a URN, each set internally.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Project.ProjectCreation.Models
{
    public class DatapointView : Contracts.ProjectCreation.IDatapointView
	{
        public int Id { get; internal set; }

	    public int Index { get; internal set; }

	    public string Urn { get; internal set; }
	}
}
