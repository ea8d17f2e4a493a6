/*
 * Adds no members; behaviour comes from ParameterCharModel, with IGenericParameterCharModel
 * attached.
 */
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    public class GenericParameterCharModel : ParameterCharModel, IGenericParameterCharModel
    {
    }
}
