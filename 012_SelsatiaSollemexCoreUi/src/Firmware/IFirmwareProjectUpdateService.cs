using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Ui.Firmware
{
	/// <summary>
	/// Interface for the firmware project update service.
	/// </summary>
	public interface IFirmwareProjectUpdateService
	{
		/// <summary>
		/// Updates the specified packages.
		/// </summary>
		/// <param name="updates">The updates.</param>
		/// <returns>An firmware project update result.</returns>
		/// <exception cref="System.ArgumentNullException">If the updates are null.</exception>
		Task<IFirmwareProjectUpdateResult> UpdatePackages(IEnumerable<IFirmwareProjectUpdateItem> updates);

		/// <summary>
		/// Updates the specified packages.
		/// </summary>
		/// <param name="updates">The updates.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>An firmware project update result.</returns>
		/// <exception cref="System.ArgumentNullException">If the updates are null.</exception>
		Task<IFirmwareProjectUpdateResult> UpdatePackages(IEnumerable<IFirmwareProjectUpdateItem> updates, CancellationToken cancellationToken);
	}
}
