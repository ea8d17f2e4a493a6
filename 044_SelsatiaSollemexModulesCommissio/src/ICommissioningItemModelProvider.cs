/*
 * Contract that exposes the commissioning items as an observable collection, finds one by device
 * id, and maps an item to its associated physical device.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Modules.Commissioning.Contracts
{
	public interface ICommissioningItemModelProvider
	{
		IObservableCollection<ICommissioningItemModel> CommissioningItems { get; }

		ICommissioningItemModel GetByDeviceId( string deviceId );

		IDeviceModel GetAssociatedPhysicalDevice( ICommissioningItemModel model );
	}
}
