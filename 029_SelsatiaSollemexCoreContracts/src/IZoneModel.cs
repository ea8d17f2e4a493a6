/*
 * Zone entity with visualization and typed-element traits and a settable visibility flag.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts
{
	public interface IZoneModel : IVisualizationElementHostModel, ITypedElementModel
	{
		bool IsVisible { get; set; }
	}
}
