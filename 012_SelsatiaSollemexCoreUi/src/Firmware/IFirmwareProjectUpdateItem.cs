using Selsatia.Sollemex.Core.Contracts.Package;

using Selsatia.Sollemex.Universal.Interfaces.Progress;

namespace Selsatia.Sollemex.Core.Ui.Firmware
{
	/// <summary>
	/// Interface for the firmware project update item.
	/// </summary>
	public interface IFirmwareProjectUpdateItem
	{
		/// <summary>
		/// Gets the package.
		/// </summary>
		/// <value>
		/// The package.
		/// </value>
		IPackageInformation Package { get; }

		/// <summary>
		/// Gets the progress for the update.
		/// </summary>
		/// <value>
		/// The progress.
		/// </value>
		IProgress Progress { get; }
	}
}
