using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;

namespace Selsatia.Sollemex.Modules.Visualization.Contracts.Operations
{
    /// <summary>
    /// A step that other modules register to run while a function is deleted.
    /// </summary>
    public interface IAdditionalFunctionDeletedOperation
    {
        bool CanExecute(IFunctionModel model, IRepository repository);

        void Execute(IFunctionModel model, IRepository repository);
    }
}
