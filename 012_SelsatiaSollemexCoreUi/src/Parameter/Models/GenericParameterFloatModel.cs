/*
 * Adds no members; behaviour comes from ParameterFloatModel, with IGenericParameterFloatModel
 * attached.
 */
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    public class GenericParameterFloatModel : ParameterFloatModel, IGenericParameterFloatModel
    {
    }
}
