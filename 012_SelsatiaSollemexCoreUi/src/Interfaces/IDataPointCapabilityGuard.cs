using System;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Ui.Interfaces
{
	/// <summary>
	/// Determines if an amount of requested datapoints are valid for a specific physical device
	/// </summary>
	public interface IDataPointCapabilityGuard : IDisposable
	{
		/// <summary>
		/// Sets the physical device model for which the datapoint validation should happen
		/// </summary>
		/// <param name="physicalDevice">The for which the datapoints are being validated</param>
		/// <returns>DataPointCapabilityGuard.</returns>
		IDataPointCapabilityGuard For(IPhysicalDeviceModel physicalDevice);

		/// <summary>
		/// Requests the amount of datapoints which will be checked
		/// </summary>
		/// <param name="amountOfNewDataPoints">The amount of datapoints which will be checked</param>
		/// <returns>DataPointCapabilityGuard.</returns>
		IDataPointCapabilityGuard RequestAmountOfDataPoints(int amountOfNewDataPoints);

		/// <summary>
		/// Executes the action if the datapoint capability is not exceeded
		/// </summary>
		/// <param name="action">The action which must be executed if datapoint amount is within the capabilities</param>
		/// <returns>DataPointCapabilityGuard.</returns>
		IDataPointCapabilityGuard IfValidDo(Action action);

		/// <summary>
		/// Sets the dialog which should be shown when capability is exceeded
		/// </summary>
		/// <param name="canNotAddDataPointsDialog">The dialog which should be shown when capability is exceeded</param>
		/// <returns>DataPointCapabilityGuard.</returns>
		IDataPointCapabilityGuard OnCapabilityExceededShow(IDialogBase canNotAddDataPointsDialog);
	}
}
