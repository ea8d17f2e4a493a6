/*
 * Entity and GDS object with a settable string icon id used for visualization.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts
{
	public interface IVisualizationElementHostModel : IEntityModel, IGdsObject
	{
		string IconId { get; set; }
	}
}
