/*
 * Entity model type with no members of its own; it only passes its id object to EntityModelBase.
 */
#region Using Directives

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Sollemex.LogicModule.Editor.Contracts.Public;

#endregion

namespace Sollemex.LogicModule.Editor.Models
{
    public class LogicModel : EntityModelBase, ILogicModel
    {
        public LogicModel(IIdObject idObject) : base(idObject)
        {
        }
    }
}
