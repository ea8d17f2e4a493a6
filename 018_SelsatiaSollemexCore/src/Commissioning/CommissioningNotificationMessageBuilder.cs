/*
 * Counts commissioning items by outcome once, at construction, and turns those counts into a
 * notification text with one line per outcome. The constructor stores a snapshot of each item's
 * error, running and canceled flags and its project-copy state. Build only reads the stored
 * counts, so changes made to the items afterwards do not appear in the text.
 */
namespace Selsatia.Sollemex.Core.Commissioning
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using Selsatia.Sollemex.Core.Contracts.Commissioning;

    public class CommissioningNotificationMessageBuilder : ICommissioningNotificationBuilder
    {
        private readonly int numberOfSucceededDownloads;
        private readonly int numberOfCanceledDownloads;
        private readonly int numberOfFailedDownloads;
        private readonly int numberOfSucceededCopyProjectToDevice;
        private readonly int numberOfFailedCopyProjectToDevice;

        public CommissioningNotificationMessageBuilder(IEnumerable<ICommissioningItemViewModel> items)
        {
            var commissioningItemViewModels = items.ToList();
            // Running items are left out of all three download counts, and an item flagged as both
            // error and canceled is counted as failed and as canceled.
            this.numberOfSucceededDownloads = commissioningItemViewModels.Count(civm => !civm.IsError && !civm.IsRunning && !civm.IsCanceled);
            this.numberOfFailedDownloads = commissioningItemViewModels.Count(civm => civm.IsError && !civm.IsRunning);
            this.numberOfCanceledDownloads = commissioningItemViewModels.Count(vm => vm.IsCanceled && !vm.IsRunning);
            // The project-copy counts only consider items whose model asked for the copy, skip
            // items in error and do not look at IsRunning.
            this.numberOfFailedCopyProjectToDevice =
                commissioningItemViewModels.Count(vm => !vm.IsError && vm.Model.CopyProjectToDevice && vm.Model.CopyProjectFailed);
            this.numberOfSucceededCopyProjectToDevice = commissioningItemViewModels.Count(
                vm => !vm.IsError && vm.Model.CopyProjectToDevice && !vm.Model.CopyProjectFailed);
        }

        public string Build()
        {
            var builder = new StringBuilder();

            // Each nonzero download count adds one line, using the DevicesNumber prefix joined to
            // the message as the format string. For example, 2 succeeded and 1 failed gives two
            // lines, and when every count is zero the result is an empty string.
            if (this.numberOfSucceededDownloads != 0)
            {
                builder.Append(
                    String.Format(
                        Resources.Resources.DevicesNumber + Resources.Resources.DownloadSucceededMessage,
                        this.numberOfSucceededDownloads));
                builder.AppendLine();
            }

            if (this.numberOfFailedDownloads != 0)
            {
                builder.Append(
                    String.Format(
                        Resources.Resources.DevicesNumber + Resources.Resources.DownloadFailedMessage,
                        this.numberOfFailedDownloads));
                builder.AppendLine();
            }

            if (this.numberOfCanceledDownloads != 0)
            {
                builder.Append(
                    String.Format(
                        Resources.Resources.DevicesNumber + Resources.Resources.DownloadCanceledMessage,
                        this.numberOfCanceledDownloads));
                builder.AppendLine();
            }

            // Only one project-copy line is written: any failure hides the success message, even
            // if other items copied successfully.
            if (this.numberOfFailedCopyProjectToDevice != 0)
            {
                builder.Append(Resources.Resources.DownloadProjectFailed);
                builder.AppendLine();
            }
            else if (this.numberOfSucceededCopyProjectToDevice != 0)
            {
                builder.Append(Resources.Resources.DownloadProjectSucceeded);
                builder.AppendLine();
            }

            // Every appended line ends with a line break, so any non-empty result ends with one as
            // well.
            return builder.ToString();
        }
    }
}
