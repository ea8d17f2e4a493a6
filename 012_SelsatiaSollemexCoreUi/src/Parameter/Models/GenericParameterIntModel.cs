/*
 * Adds no members; behaviour comes from ParameterIntModel, with IGenericParameterIntModel
 * attached.
 */
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    public class GenericParameterIntModel : ParameterIntModel, IGenericParameterIntModel
    {
    }
}
