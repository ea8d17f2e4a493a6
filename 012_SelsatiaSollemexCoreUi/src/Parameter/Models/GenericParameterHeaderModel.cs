/*
 * Adds the generic header interface to ParameterHeaderModel, with no members or behaviour of its
 * own.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    public class GenericParameterHeaderModel : ParameterHeaderModel, IGenericParameterHeaderModel
    {
    }
}
