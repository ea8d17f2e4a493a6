/*
 * Describes an observable collection of location view models that also carries an id object and
 * the model collection behind it.
 */
namespace Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Universal.Collections;

    public interface ILocationCollection : IViewModelCollection<ILocationViewModel>, IObservableCollection<ILocationViewModel>
    {
        IIdObject Id { get; }
        ModelCollection<ILocationModel> Models { get; }
    }
}
