/*
 * Takes a sequence of file strings and returns a single result that combines the node extraction
 * and license addition outcomes.
 */
namespace Sollemex.LogicModule.Editor.ViewModels
{
    using System.Collections.Generic;
    using Selsatia.Sollemex.Core.Contracts.Licensing;
    using Sollemex.LogicModule.Editor.Controller.Container;
    using Sollemex.LogicModule.Editor.Licensing;

    public interface INodePackageContainerService
    {
        INodePackageContainerServiceResult TryAddFiles(IEnumerable<string> fileInfos);
    }
}
