/*
 * Shows a dialog while a device is paired and waits for its connection to finish configuring, then
 * returns the outcome to the caller. PairDeviceAsync starts DeviceOperationResultAsync before it
 * shows the dialog. That task closes the dialog with its result when it ends, whether it succeeds
 * or throws.
 */
namespace Selsatia.Sollemex.Core.Device
{
    using System;
    using System.Threading.Tasks;

    using Contracts.Device;
    using Contracts.Discovery;
    using Contracts.GdsApi;

    using Resources;

    using Universal;
    using Universal.Interfaces.ViewModels;

    public class AssigningDeviceDialogViewModel : DialogViewModelBase<IDeviceOperationResult>, IAssigningDeviceDialogViewModel
    {
        private readonly IDevicePairOperation devicePairOperation;
        private readonly IStatefulConnectionPool connectionPool;
        private readonly IDialogService dialogService;

        public AssigningDeviceDialogViewModel(
            IDevicePairOperation devicePairOperation,
            IStatefulConnectionPool connectionPool,
            IDialogService dialogService)
        {
            this.ViewName = "AssigningDeviceDialog";
            this.devicePairOperation = devicePairOperation;
            this.connectionPool = connectionPool;
            this.dialogService = dialogService;
        }

        /// <inheritdoc/>
        public Task<IDeviceOperationResult> PairDeviceAsync(IPhysicalDeviceModel model, IDiscoveredDeviceModel discoveredDeviceModel)
        {
            // Started first, so the pairing is already running when ShowDialog is called; the
            // returned task is the same one that later closes the dialog.
            var result = this.DeviceOperationResultAsync(model, discoveredDeviceModel);
            this.dialogService.ShowDialog(this);
            return result;
        }

        private async Task<IDeviceOperationResult> DeviceOperationResultAsync(IPhysicalDeviceModel model, IDiscoveredDeviceModel discoveredDeviceModel)
        {
            IDeviceOperationResult result = null;
            try
            {
                result = await this.devicePairOperation.Pair(model, discoveredDeviceModel).ConfigureAwait(false);
                if (!string.IsNullOrEmpty(discoveredDeviceModel.Uid))
                {
                    // The wait happens only when the discovered device has a Uid. A false result
                    // from WaitOnConfiguringDoneAsync replaces the pairing result with a "timeout"
                    // result.
                    var connected = await this.connectionPool.GetConnection(discoveredDeviceModel.Uid).WaitOnConfiguringDoneAsync().ConfigureAwait(false);
                    if (!connected)
                    {
                        result = new DeviceOperationResult<IDeviceOperationResult>("timeout");
                    }
                }
            }
            finally
            {
                // Runs even if Pair or the wait throws, closing with whatever result was set so
                // far (null if Pair threw), while the exception still faults the returned task.
                this.Close(result);
            }

            return result;
        }
    }
}
