/*
 * Adds no members; behaviour comes from ParameterChannelModel, with IGenericParameterChannelModel
 * attached.
 */
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    public class GenericParameterChannelModel : ParameterChannelModel, IGenericParameterChannelModel
    {
    }
}
