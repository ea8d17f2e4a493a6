/*
 * Contract for an extra operation on a source and destination model pair in a repository;
 * CanExecute takes the same arguments as Execute, and both accept an optional predicate that
 * defaults to null.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Components
{
    public interface IAdditionalConnectionOperation
    {
        bool CanExecute(IServiceObject sourceModel, IServiceObject destinationModel, IRepository repository, System.Predicate<object> optionalValidation = null);
        void Execute(IServiceObject sourceModel, IServiceObject destinationModel, IRepository repository, System.Predicate<object> optionalValidation = null);
    }
}
