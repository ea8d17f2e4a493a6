/*
 * Device library commands for adding and removing a ghost and for creating a device with Enter or
 * a double-click.
 */
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
	public interface IDeviceLibraryBaseViewModel
	{
		RelayCommand AddGhostCommand { get; }
		RelayCommand RemoveGhostCommand { get; }
		RelayCommand CreateDeviceWithEnterOrDoubleClickCommand { get; }
	}
}
