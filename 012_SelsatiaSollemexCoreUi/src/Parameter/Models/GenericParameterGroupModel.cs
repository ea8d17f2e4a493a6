/*
 * Marks a parameter group model as generic through the contract interface, adding no members of
 * its own.
 */
namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    public class GenericParameterGroupModel : ParameterGroupModel, Contracts.Parameter.IGenericParameterGroupModel
    {
    }
}
