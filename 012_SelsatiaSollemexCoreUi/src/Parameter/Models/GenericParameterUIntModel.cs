/*
 * Exposes ParameterUIntModel under the generic unsigned parameter interface, adding no members.
 */
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    public class GenericParameterUIntModel : ParameterUIntModel, IGenericParameterUIntModel
    {
    }
}
