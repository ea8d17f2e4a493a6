using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.Visualization.Contracts.ViewModels;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels
{
	/// <summary>
	/// Library tab listing visualization devices that can be used for functions.
	/// </summary>
	public interface IFunctionsLibraryTabViewModel : IDeviceLibraryBaseViewModel
	{
		/// <summary>
		/// Gets a configuration element that propagates live updates to all items in the view.
		/// </summary>
		IBuildingAndDevicesViewConfiguration ViewConfiguration { get; }
        /// <summary>
        /// Gets/sets the list of Visu devices.
        /// </summary>
        IViewModelCollection<IVisuLibraryDeviceViewModel> VisuDevices { get; set; }
		/// <summary>
		/// Lets the view tell an empty library from one that has items.
		/// </summary>
		bool HasItems { get; }
	}
}
