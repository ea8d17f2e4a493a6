/*
 * Turns location models into location view models through the inherited creator contract. It also
 * returns the entry-point model and wraps a service object as a structure item.
 */
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Buildings
{
    public interface IBuildingFactory : IViewModelCreator<ILocationModel, ILocationViewModel>
    {
        ILocationModel GetEntryPoint();
        IStructureItem CreateViewModel(IServiceObject instance);
    }
}
