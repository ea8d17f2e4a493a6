using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.VisuAccess;

namespace Selsatia.Sollemex.Modules.Visualization.Contracts.ViewModels.VisuAccess
{
    /// <summary>
    /// A function in the visualization user-access tree.
    /// </summary>
    public interface IVisuUserFunctionAccessViewModel : IVisuUserAccessItemViewModel
    {
        IFunctionModel Model { get; }

        bool HasAccess { get; }
    }
}
