/*
 * Adds no members; behaviour comes from ParameterChannelRefModel, with
 * IGenericParameterChannelRefModel attached.
 */
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    public class GenericParameterChannelRefModel : ParameterChannelRefModel, IGenericParameterChannelRefModel
    {
    }
}
