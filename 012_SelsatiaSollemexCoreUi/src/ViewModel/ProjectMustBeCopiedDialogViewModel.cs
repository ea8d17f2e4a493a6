/*
 * Backs a dialog for an older project that must be copied and converted before use. The
 * constructor builds the message from the project version, the current component version and one
 * line for each physical device, across all project parts, whose package needs an update. The
 * device-update option is shown and preselected only when such lines exist. The Copy command runs
 * the duplicate service, then shows either a warning summary or an error dialog built from the
 * result or the exception, and finally closes this dialog. CanExecute blocks a second copy while
 * one is running, and it stays false when a device package is missing.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Projects.Operations;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Exceptions;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Localization;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using ConfigurationServiceClient = Selsatia.Sollemex.ConfigurationServiceClient;

namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    using Resources = Selsatia.Sollemex.Resources.Resources;
    using MissingDeviceCatalogItemException = Selsatia.Sollemex.Universal.Exceptions.MissingDeviceCatalogItemException;
    using Exception = System.Exception;

    public class ProjectMustBeCopiedDialogViewModel : DialogViewModelBase<string>, IProjectMustBeCopiedDialogViewModel
    {
        private readonly IProjectModel projectModel;
        private readonly IProjectDuplicateService duplicateService;
        private readonly Func<IDialogBase> messageDialogCreator;
        private readonly IDeviceUpdateManager deviceUpdateManager;
        private readonly ConfigurationServiceClient.Contracts.IEntityHandler entityHandler;
        private readonly ILocalizationService localizationService;
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(ProjectMustBeCopiedDialogViewModel));

        public ProjectMustBeCopiedDialogViewModel(
            IProjectModel projectModel,
            IComponentVersions componentVersions,
            IProjectDuplicateService duplicateService,
            Func<IDialogBase> messageDialogCreator,
            IDeviceUpdateManager deviceUpdateManager,
            ConfigurationServiceClient.Contracts.IEntityHandler entityHandler,
             ILocalizationService localizationService)
        {
            this.projectModel = projectModel;
            this.duplicateService = duplicateService;
            this.messageDialogCreator = messageDialogCreator;
            this.deviceUpdateManager = deviceUpdateManager;
            this.entityHandler = entityHandler;
            this.localizationService = localizationService;

            ViewName = "ProjectMustBeCopiedDialog";
            // The command's predicate reads CanExecute, and CopyProject checks it again, so a
            // second invocation returns early.
            Copy = new RelayCommand(async _ => await CopyProject(), _ => CanExecute);
            // Runs in the constructor, so the text, visibility flags and CanExecute are set before
            // the dialog is shown.
            CreateContentText(componentVersions);
        }

        public ICommand Copy { get; }

        public string Content { get; private set; }

        public string ContentHighlighted { get; private set; }

        public bool UpdateDevices { get; set; }

        public bool UpdateDevicesEnabled { get; private set; }

        public bool UpdateDevicesVisible { get; private set; }
        public bool HelpLinkVisible { get; private set; }

        public bool CanExecute
        {
            // Unlike the auto-properties here, it is held through the base class Get/Set, because
            // it changes while the dialog is open.
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        public void Close()
        {
            // Closes with a null result, whereas a copy attempt closes with an empty string, so
            // the two outcomes carry different results.
            base.Close(null);
        }

        internal async System.Threading.Tasks.Task CopyProject()
        {
            if (!CanExecute)
            	return;
            
            // Cleared before the first await, so a Copy issued while the service runs is ignored.
            // It is set back only after this dialog has been closed.
            CanExecute = false;
            IDialogBase conversionOutcomeDialog;
            try
            {
                using (MouseCursor.Create())
                {
                    // ConfigureAwait(true) resumes on the captured context, so the message dialog
                    // calls that follow run there.
                    var importResult = await duplicateService.Execute(projectModel, UpdateDevices).ConfigureAwait(true);

                    // An exception carried in the result is rethrown as its innermost exception,
                    // so the catch below handles it like one thrown directly.
                    if (importResult.Exception != null)
                        throw importResult.Exception.GetMostInnerException();

                    // A summary appears only for warnings or for a device update that deleted
                    // entities still in use; a clean copy shows no message.
                    if (importResult.Warnings.Any() || (importResult.DeviceUpdateResult != null && importResult.DeviceUpdateResult.Any(r => r.DeletedUsedEntities.Any())))
                    {
                        conversionOutcomeDialog = messageDialogCreator();
                        CreateDialogWarningWithHint(conversionOutcomeDialog, importResult);
                        await conversionOutcomeDialog.ShowDialogAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error($"Error during copy and converting project {projectModel}", ex);
                conversionOutcomeDialog = messageDialogCreator();
                CreateDialogWithFirmwareMissingHint(conversionOutcomeDialog, ex);
                await conversionOutcomeDialog.ShowDialogAsync();
            }

            // Runs after both success and failure, so the dialog closes with an empty-string
            // result even when the conversion failed.
            base.Close(string.Empty);
            CanExecute = true;
        }

        private static void CreateDialogWithFirmwareMissingHint(IDialogBase conversionOutcomeDialog, Exception ex)
        {
            conversionOutcomeDialog.Title = Resources.ProjectConversionFailed;
            // The missing-item exception is looked for on the exception itself and one level down,
            // no deeper.
            var missingFirmwareException = ex as MissingDeviceCatalogItemException ?? ex.InnerException as MissingDeviceCatalogItemException;
            if (missingFirmwareException != null)
            {
                conversionOutcomeDialog.Content = $"{Resources.ProjectConversionMissingFirmware} {missingFirmwareException.DeviceType} {missingFirmwareException.DeviceName} {missingFirmwareException.FirmwareVersion}";
                // Adds a command that opens the download URL through Process.Start, placed before
                // the close command added below.
                conversionOutcomeDialog.Commands.Add(new MessageDialogCommand(_ => Process.Start(Resources.SelsatiaDownloadMissingFirmwareUrl), Resources.VisitSelsatiaWebSite));
            }
            else
            {
                conversionOutcomeDialog.Content = ex.Message;
            }

            conversionOutcomeDialog.Commands.Add(new MessageDialogCommand(conversionOutcomeDialog.Close, Resources.Close, true));
        }

        private void CreateDialogWarningWithHint(IDialogBase conversionOutcomeDialog, IProjectImportResult importResult)
        {
            string dialogContent = string.Empty;
            conversionOutcomeDialog.Commands.Add(new MessageDialogCommand(conversionOutcomeDialog.Close, Resources.Close, true));
            conversionOutcomeDialog.Title = Resources.ProjectConversionSuccessful;

            // Each warning is prefixed by two line breaks, and the final TrimStart removes the
            // leading ones. With warnings A and B, the content reads A, a blank line, then B.
            importResult.Warnings?.ForEach(warning =>
            {
                dialogContent += Environment.NewLine + Environment.NewLine + warning;
            });

            if (importResult.DeviceUpdateResult != null && importResult.DeviceUpdateResult.Any(r => r.DeletedUsedEntities.Any()))
            {

                foreach (var result in importResult.DeviceUpdateResult)
                {
                    if (result.DeletedUsedEntities.Any())
                    {
                        // The device heading uses the first deleted pair's Item1 as a named
                        // entity. The name is null when that item is not a named entity.
                        string deviceName = (result.DeletedUsedEntities.FirstOrDefault()?.Item1 as ConfigurationServiceClient.Contracts.INamedEntity)?.EntityName;
                        dialogContent += Environment.NewLine + Environment.NewLine + SafeString.Format(Resources.ProjectConversionDataPointHasBeenDeleted, deviceName) + Environment.NewLine;

                        foreach (var item in result.DeletedUsedEntities)
                        {
                            string usedByEntity = (item.Item2 as ConfigurationServiceClient.Contracts.INamedEntity)?.EntityName;

                            // A user entity without a name is listed with the LogicPage text
                            // instead.
                            if (usedByEntity.IsNulll())
                                usedByEntity = Resources.LogicPage;

                            dialogContent += usedByEntity + Environment.NewLine;
                        }
                    }
                }

                // Added once, after all devices, not once per device.
                dialogContent += Environment.NewLine + Resources.ProjectConversionDataPointHasBeenDeleted_2 + Environment.NewLine;
            }

            conversionOutcomeDialog.Content = dialogContent.TrimStart();
        }

        private void CreateContentText(IComponentVersions componentVersions)
        {
            try
            {
                HelpLinkVisible = false;
                Content = string.Format(Resources.ProjectWasCreated, projectModel.Version.ToShortString(), componentVersions.Obvobex.ToShortString());
                ContentHighlighted = null;
                var deviceConversionText = AssembleDeviceConversionText();
                Content += deviceConversionText;
                // Example: a project at version 2.0.5 is below 2.1.0, so the NTP note is appended;
                // at 2.1.0 it is not.
                if (projectModel.Version < new Version(2, 1, 0))
                    Content += Environment.NewLine + Resources.ProjectNtpSettings;
                // UpdateDevices is preselected exactly when device lines were produced, while
                // UpdateDevicesEnabled is false in both branches.
                UpdateDevicesVisible = UpdateDevices = !string.IsNullOrEmpty(deviceConversionText);
                UpdateDevicesEnabled = false;
                CanExecute = true;
            }
            catch (MissingDeviceCatalogItemException ex)
            {
                // A missing catalog item met anywhere while building the text replaces all content
                // with the package-missing message and blocks copying.
                Content = Environment.NewLine + string.Format(Resources.ProjectWasCreatedPackageMissing, ex.DeviceName);
                UpdateDevicesVisible = UpdateDevices = UpdateDevicesEnabled = false;
                CanExecute = false;
            }
            finally
            {
                // Placed in finally, so the incompatibility hint is checked in both the normal and
                // the missing-package case.
                AddReadoutHint();
            }
        }

        private void AddReadoutHint()
        {
            // Data model versions below 36.0 get the highlighted incompatibility text and the help
            // link. For example, 35.9 shows them and 36.0 does not.
            if (projectModel.DataModelVersion < new Version(36, 0))
            {
                ContentHighlighted = Resources.ProjectWasCreatedIncompatible;
                HelpLinkVisible = true;
            }
        }

        private string AssembleDeviceConversionText()
        {
            string deviceConversionText = string.Empty;

            // Flattens the devices of every project part and keeps only the physical ones.
            foreach (IPhysicalDeviceModel physDevice in entityHandler.GetModels(projectModel, QualifiedName.ProjectParts).SelectMany(pp => entityHandler.GetModels(pp, QualifiedName.Devices).OfType<IPhysicalDeviceModel>()))
            {
                // A null package means the device needs no update, so it adds no line.
                IPackageDeviceModel packageDeviceModel = deviceUpdateManager.RequiredUpdateDevicePackage(physDevice);

                if (packageDeviceModel != null)
                {
                    // The package is read again by id through the localization service, and that
                    // model's name and firmware version fill in the line's new-version part.
                    IPackageDeviceModel devicePackageModel = localizationService.GetPackageDeviceModelWithDevicePackageDefaults(packageDeviceModel.PackageId);
                    deviceConversionText += Environment.NewLine + string.Format(Resources.ProjectWasCreatedDeviceUpdate, devicePackageModel.Name,
                        physDevice.FirmwareVersion.ToThreeSegmentsVersionString(), devicePackageModel.FirmwareVersion.ToThreeSegmentsVersionString());
                }
            }
            // Empty when no device needs an update, which hides and unchecks the update option.
            return deviceConversionText;
        }
    }
}
