/*
 * Location entity with visualization and typed-element traits and a settable integer tile size.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
	public interface ILocationModel : IVisualizationElementHostModel, ITypedElementModel
	{
		int Tilesize { get; set; }
	}
}
