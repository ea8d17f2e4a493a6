/*
 * Declares what a firmware project settings view model exposes to its view: the devices, a command
 * for managing updates, and two flags about recommended updates.
 */
using System.Collections.Generic;
using System.Windows.Input;

using Selsatia.Sollemex.Core.Ui.Project;

namespace Selsatia.Sollemex.Core.Ui.Firmware
{
	public interface IFirmwareProjectSettingsViewModel : IProjectSettingsViewModelBase
	{
		IEnumerable<IFirmwareProjectSettingsDeviceViewModel> Devices { get; }

		ICommand ManageUpdatesCommand { get; }

		/// <summary>
		/// The only settable member here; the other recommended-updates flag is read-only.
		/// </summary>
		bool RecommendedUpdatesAlways { get; set; }

		bool ShowRecommendedUpdates { get; }
	}
}
