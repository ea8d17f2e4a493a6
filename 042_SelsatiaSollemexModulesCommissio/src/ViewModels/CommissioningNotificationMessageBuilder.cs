/*
 * Sums up the outcome of a commissioning run as multi-line text. The constructor counts the items'
 * states once, and Build reads only those stored counts. Items that change state later are not
 * reflected, so a new builder is needed once the items settle. Each nonzero download count adds
 * one line, made from a device-count resource joined to an outcome resource with the count
 * formatted in. The copy-project result adds at most one fixed line.
 */
using System.Linq;
using System.Text;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Modules.Commissioning.Properties;

namespace Selsatia.Sollemex.Modules.Commissioning.ViewModels
{
    public class CommissioningNotificationMessageBuilder : ICommissioningNotificationBuilder
    {
        private readonly int numberOfSucceededDownloads;
        private readonly int numberOfCanceledDownloads;
        private readonly int numberOfFailedDownloads;
        private readonly int numberOfSucceededCopyProjectToDevice;
        private readonly int numberOfFailedCopyProjectToDevice;

        public CommissioningNotificationMessageBuilder(System.Collections.Generic.IEnumerable<ICommissioningItemViewModel> items)
        {

            var list = items.ToList();
            // Running items are left out of all three download counts. An item that is both
            // errored and canceled is counted as failed and also as canceled, but never as
            // succeeded.
            numberOfSucceededDownloads = list.Count(civm => !civm.IsError && !civm.IsRunning && !civm.IsCanceled);
            numberOfFailedDownloads = list.Count(civm => civm.IsError && !civm.IsRunning);
            numberOfCanceledDownloads = list.Count(vm => vm.IsCanceled && !vm.IsRunning);

            // Neither copy count checks IsRunning. Both skip items with a download error. A
            // success also requires the Update action, so a successful copy under any other action
            // is counted nowhere.
            numberOfFailedCopyProjectToDevice =
                list.Count(
                    vm => !vm.IsError && vm.Model.CopyProjectToDevice && vm.Model.CopyProjectFailed);

            numberOfSucceededCopyProjectToDevice =
                list.Count(
                    vm =>
                        !vm.IsError && vm.Model.CopyProjectToDevice &&
                        vm.Model.CommissioningAction == CommissioningActionType.Update && !vm.Model.CopyProjectFailed);
        }

        public string Build()
        {
            var builder = new StringBuilder();


            if (numberOfSucceededDownloads != 0)
            {
                // The two resources are joined before formatting, so the count fills whatever
                // placeholder the joined text holds.
                builder.Append(string.Format(Properties.Resources.DevicesNumber + Properties.Resources.DownloadSucceededMessage, numberOfSucceededDownloads));
                builder.AppendLine();
            }

            if (numberOfFailedDownloads != 0)
            {
                builder.Append(string.Format(Properties.Resources.DevicesNumber + Properties.Resources.DownloadFailedMessage, numberOfFailedDownloads));
                builder.AppendLine();
            }

            if (numberOfCanceledDownloads != 0)
            {
                builder.Append(string.Format(Properties.Resources.DevicesNumber + Properties.Resources.DownloadCanceledMessage, numberOfCanceledDownloads));
                builder.AppendLine();
            }

            // Failure takes priority: one failed copy hides the success line, even if other copies
            // succeeded. Neither copy line shows a count.
            if (numberOfFailedCopyProjectToDevice != 0)
            {
                builder.Append(Properties.Resources.DownloadProjectFailed);
                builder.AppendLine();
            }
            else if (numberOfSucceededCopyProjectToDevice != 0)
            {
                builder.Append(Properties.Resources.DownloadProjectSucceeded);
                builder.AppendLine();
            }

            // When every count is zero, the result is an empty string.
            return builder.ToString();
        }
    }
}
