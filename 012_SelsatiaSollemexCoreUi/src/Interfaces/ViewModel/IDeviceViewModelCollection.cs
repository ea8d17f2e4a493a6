using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel
{
	/// <summary>
	/// Interface DeviceViewModelCollection.
	/// </summary>
	/// <seealso cref="Selsatia.Sollemex.Universal.Collections.IObservableCollection" />
	public interface IDeviceViewModelCollection : IObservableCollection, IViewModelCollection<IDeviceViewModel>
	{
		/// <summary>
		/// Gets the device section id.
		/// </summary>
		/// <value>The device section id.</value>
		IIdObject Id { get; }
	}
}
