using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Modules.Visualization.Contracts.Models
{
    /// <summary>
    /// Creates a function from a package's function channel (implemented by the visualization module's FunctionModelFactory).
    /// </summary>
    public interface IFunctionModelFactory
    {
        IFunctionModel Create(IPackageFunctionChannelModel functionChannelModel, IEnumerable<IFunctionModel> existingFunctionModels);

        IFunctionModel Create(IProjectModel projectModel, IPackageFunctionChannelModel functionChannelModel, IEnumerable<IFunctionModel> existingFunctionModels, string name = null, int? iconId = null);
    }
}
