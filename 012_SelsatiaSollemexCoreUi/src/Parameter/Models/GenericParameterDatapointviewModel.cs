/*
 * Adds the generic datapoint view contract to the shared base view model without adding members.
 */
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
	public class GenericParameterDatapointviewModel : ParameterDatapointviewModel, IGenericParameterDatapointviewModel
	{
	}
}
