/*
 * Decides, before commissioning, whether the device project is a backup that must not be merged.
 * It also decides whether to go on and overwrite the device or to abort. A snapshot marked as an
 * inconclusive last commissioning blocks merging without asking the user. Otherwise the upload
 * guid check decides whether the project is a backup. If it is, a feature toggle can overwrite the
 * device without asking; without it the backup dialog is shown and Cancel aborts. The nested
 * dialog offers only overwrite or cancel.
 */
using Autofac;
using System;
using System.Threading.Tasks;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Core.Commissioning.Models.Backup;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;


namespace Selsatia.Sollemex.Core.Commissioning.Models.CommissioningBackupHandling
{
    internal class BackupIdentifierStep : IBackupIdentifierStep
    {
        private readonly ICommissioningUploadGuidCheck uploadGuidCheck;
        private readonly ISnapshotPersistenceService snapshotPersistenceService;
        private readonly IDecisionDialog dialog;

        public BackupIdentifierStep(ICommissioningUploadGuidCheck uploadGuidCheck, IComponentContext context,
            ISnapshotPersistenceService snapshotPersistenceService)
        {
            // Autofac resolves the dialog under the name "IBackupIdentifierStep", so a named
            // IDecisionDialog registration must exist or construction throws.
            this.dialog = context.ResolveNamed<IDecisionDialog>(nameof(IBackupIdentifierStep));
            this.uploadGuidCheck = uploadGuidCheck;
            this.snapshotPersistenceService = snapshotPersistenceService;
        }

        public async Task<BackupIdentifierStepResultType> CheckCommissioningUploadGuids(IPhysicalDeviceModel physicalDeviceModel, IRepository repository)
        {
            // OverwriteDevice is the default; only a Cancel from the dialog changes it.
            var result = BackupIdentifierStepResultType.OverwriteDevice;
            // A missing service or snapshot makes the comparison false, so those cases fall
            // through to the guid check.
            if (this.snapshotPersistenceService?.GetSnapshot(physicalDeviceModel.DeviceId, repository)
                                                ?.LastCommissioningInconclusive == true)
            {
                // This path only blocks merging on the stream provider and returns OverwriteDevice
                // without showing any dialog.
                this.uploadGuidCheck.SetBackup();
            }
            else if (await this.uploadGuidCheck.IsBackup(physicalDeviceModel, repository).ConfigureAwait(false))
            {
                // With the toggle on, a detected backup is overwritten without asking.
                if (FeatureToggle.Instance["ForceOverwriteBackupProject"])
                {
                    return result;
                }

                // KeepObvobex, the overwrite choice, keeps the OverwriteDevice result.
                if (this.dialog.Show(physicalDeviceModel.EntityName) == UserDecision.Cancel)
                {
                    result = BackupIdentifierStepResultType.AbortCommissioning;
                }
            }

            return result;
        }

        internal class BackupDecisionDialog : IDecisionDialog
        {
            private readonly Func<IDialogBase> messageDialogCreator;
            private readonly IViewController viewController;

            public BackupDecisionDialog(Func<IDialogBase> messageDialogCreator,
                IViewController viewController)
            {
                this.messageDialogCreator = messageDialogCreator;
                this.viewController = viewController;
            }

            public UserDecision Show(string deviceName)
            {
                // Closing the dialog without a command leaves Cancel, which the step turns into an
                // abort.
                var result = UserDecision.Cancel;
                var messageDialog = this.messageDialogCreator();
                messageDialog.Title = Resources.Resources.NotMergableBackupDetected;
                messageDialog.AutomationId = "deviceProjectMismatch";
                messageDialog.AddCommand(x => { result = UserDecision.KeepObvobex; },
                    Resources.Resources.OverwriteProjectOnDevice, false, "overwriteDeviceProject");
                messageDialog.AddCommand(x => { result = UserDecision.Cancel; }, Resources.Resources.Cancel,
                    true, "abortBackupCommissioning");
                var content = Resources.Resources.NotMergeableBackupDetectedContent;
                messageDialog.Content = string.Format(content, deviceName);
                messageDialog.Show();
                this.viewController.OpenCommissioningPopup();
                return result;
            }
        }
    }
}
