/*
 * Adds no members; behaviour comes from ParameterBoolModel, with IGenericParameterBoolModel
 * attached.
 */
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    public class GenericParameterBoolModel : ParameterBoolModel, IGenericParameterBoolModel
    {
    }
}
