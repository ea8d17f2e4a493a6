/*
 * Declares adding a file container for a newly added node when needed, and removing containers for
 * deleted items, both against a given repository.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Sollemex.LogicModule.Editor.Models;

namespace Sollemex.LogicModule.Editor.Controller
{
    public interface IFileContainerController
    {
        void AddFileContainerIfNeeded(INodeModel addedNode, IRepository repository);

        void DeleteFileContainer(IRepository repository, IServiceObject[] deletedItems);
    }
}
