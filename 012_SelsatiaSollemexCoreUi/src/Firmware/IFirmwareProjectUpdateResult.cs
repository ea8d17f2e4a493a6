using System.Collections.Generic;

using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Ui.Firmware
{
	/// <summary>
	/// Interface for the firmware project update result.
	/// </summary>
	public interface IFirmwareProjectUpdateResult
	{
		/// <summary>
		/// Gets a value indicating whether the updates was successful.
		/// </summary>
		/// <value>
		///   <c>true</c> if successful; otherwise, <c>false</c>.
		/// </value>
		bool Success { get; }

		/// <summary>
		/// Gets the message.
		/// </summary>
		/// <value>
		/// The message.
		/// </value>
		string Message { get; }

		/// <summary>
		/// Gets the update details.
		/// </summary>
		/// <value>
		/// The device details.
		/// </value>
		IDictionary<IPackageInformation, IFirmwareUpdateResultDetail> DeviceDetails { get; }
	}
}
