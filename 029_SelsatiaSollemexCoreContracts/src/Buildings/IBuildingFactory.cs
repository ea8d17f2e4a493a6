/*
 * Builds location view models from location models through IViewModelCreator, returns the
 * entry-point location model, and wraps a raw service object as a structure item.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
using Selsatia.Sollemex.Universal.Interfaces;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
	public interface IBuildingFactory : IViewModelCreator<ILocationModel, ILocationViewModel>
	{
		ILocationModel GetEntryPoint();
		IStructureItem CreateViewModel(IServiceObject instance);
	}
}
