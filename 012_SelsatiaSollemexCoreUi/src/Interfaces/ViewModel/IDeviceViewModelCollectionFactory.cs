using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel
{
	/// <summary>
	/// Factory to create device view model collections
	/// </summary>
	/// <seealso cref="IViewModelCollectionFactory{T,TViewModel}" />
	public interface IDeviceViewModelCollectionFactory : IViewModelCollectionFactory<IPhysicalDeviceModel, IDeviceViewModel>
	{
		/// <summary>
		/// Creates the specified device models.
		/// </summary>
		/// <param name="deviceModels">The device models.</param>
		/// <returns>IViewModelCollection collection of device view models.</returns>
		IDeviceViewModelCollection Create(IServiceObjectReadOnlyCollection deviceModels);
	}
}
