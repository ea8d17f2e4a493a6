/*
 * Opens and closes the application's dialogs and pop-up controls for the rest of the program.
 * Windows come from IInversionOfControlRepository and are shown through the private ShowDialog,
 * which makes the Shell window their owner and disables the shell while they are open. Most Show
 * methods keep their window in a field while the modal call blocks, so the matching Close method,
 * called from elsewhere meanwhile, can close it; the field is cleared once the call returns.
 * Pop-up controls are instead inserted into regions through IViewInjector, and named dialogs are
 * resolved directly from the Autofac context.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Projects.Operations;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.Ui.Buildings;
using Selsatia.Sollemex.Core.Ui.Common;
using Selsatia.Sollemex.Core.Ui.Dialogs;
using Selsatia.Sollemex.Core.Ui.Interfaces;
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
using Selsatia.Sollemex.Modules.Commissioning.ViewModels;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Universal.FileDialog;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.ViewModel;
using Microsoft.Practices.ServiceLocation;
using System.Windows.Threading;
using Autofac;
using Autofac.Core;
using Selsatia.Sollemex.Core.Contracts.WorkInProgress;
using Selsatia.Sollemex.Core.Ui;
using Selsatia.Sollemex.Core.Ui.Project;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Modules.SelsatiaDevice.View;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System;
using Selsatia.Sollemex.Universal.Helper;
using System.IO;

namespace Selsatia.Sollemex
{
    public class ViewController : IViewController
    {
        private readonly IViewInjector viewInjector;
        private readonly IInversionOfControlRepository iocRepository;
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly ISettingsModel settingsModel;
        private readonly IComponentContext componentContext;
        private readonly IAsyncResultNotifier asyncResultNotifier;
        private readonly IOpenFileDialog openFileDialog;
        private readonly Func<IProjectImportOperation> projectImportOperation;

        /// <summary>
        /// Holds the window being shown so a Close method can reach it while the Show call is
        /// blocked; null before first use or once cleared.
        /// </summary>
        private CreateNewProject createNewProjectWindow;
        private BuildingWizardDialog buildingWizardDialog;
        private Window showFirmwareUpdateWindow;
        private LogfilesDialog logfiles;
        private Settings settingsWindow;
        private DeviceNotSupportedDialog deviceNotSupportedDialog;
        private DefaultCancelDialog defaultCancelDialog;
        private Window closeWorkInProgressDialog;
        private Window projectScopeDialog;


        public ViewController(
            IViewInjector viewInjector,
            IInversionOfControlRepository iocRepository,
            INavigationRequestPerformer navigationRequestPerformer,
            ISettingsModel settingsModel,
            IComponentContext componentContext,
            IAsyncResultNotifier asyncResultNotifier,
            IOpenFileDialog openFileDialog,
            Func<IProjectImportOperation> projectImportOperation
            )
        {
            this.componentContext = componentContext;
            this.settingsModel = settingsModel;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.viewInjector = viewInjector;
            this.iocRepository = iocRepository;
            this.asyncResultNotifier = asyncResultNotifier;
            this.openFileDialog = openFileDialog;
            this.projectImportOperation = projectImportOperation;
        }

        public void ShowStartScreen()
        {
            // Navigates the middle region to the user projects view first, so it is in place
            // before any user name prompt.
            navigationRequestPerformer.PerformNavigation("UserProjects", "MiddleRegion",
                null, true);
            if (!IsUserNameSet())
            {
                // The dialog task is not awaited. If it has not already completed when checked, or
                // its result's label equals the localized Cancel text, the main window is closed.
                var dialogTask = componentContext.Resolve<UserNameDialogViewModel>().ShowDialogAsync();
                if (!dialogTask.IsCompleted || dialogTask.Result.Label.Equals(Resources.Resources.Cancel))
                {
                    System.Windows.Application.Current.MainWindow.Close();
                }
            }
        }

        public void ShowSettings()
        {
            // Cast to Settings so CloseSettings can call Close on it; the cast throws if the
            // repository returns another window type.
            settingsWindow = (Settings)iocRepository.GetSettingsViewModel();
            ShowDialog(settingsWindow);
            settingsWindow = null;
        }

        public void ShowFirmwareUpdate()
        {
            showFirmwareUpdateWindow = iocRepository.GetFirmwareUpdate();
            // The flag is true while the dialog is open, and is reset both after the modal call
            // and by CloseFirmwareUpdate.
            asyncResultNotifier.FirmwareUpdateVisible = true;
            ShowDialog(showFirmwareUpdateWindow);
            asyncResultNotifier.FirmwareUpdateVisible = false;
            showFirmwareUpdateWindow = null;
        }

        public void CloseFirmwareUpdate()
        {
            // Does nothing when no firmware dialog is open. Otherwise closing the window ends the
            // modal call in ShowFirmwareUpdate, which then resets the same flag and field.
            if (showFirmwareUpdateWindow != null)
            {
                asyncResultNotifier.FirmwareUpdateVisible = false;
                showFirmwareUpdateWindow.Close();
                showFirmwareUpdateWindow = null;
            }
        }

        public void ShowLogFiles()
        {
            logfiles = (LogfilesDialog)iocRepository.GetLogfilesDialog();
            ShowDialog(logfiles);
        }

        public void ShowCreateNewProject()
        {
            createNewProjectWindow = (CreateNewProject)iocRepository.GetCreateNewProjectWindow();
            ShowDialog(createNewProjectWindow);
            createNewProjectWindow = null;
        }

        public void ShowBuildingWizard()
        {
            buildingWizardDialog = (BuildingWizardDialog)iocRepository.GetBuildingWizardDialog();
            ShowDialog(buildingWizardDialog);
            buildingWizardDialog = null;
        }

        public void CloseBuildingWizard()
        {
            if (buildingWizardDialog != null)
            {
                buildingWizardDialog.Close();
                buildingWizardDialog = null;
            }
        }

        public void CloseSettings()
        {
            if (settingsWindow != null)
            {
                settingsWindow.Close();
                settingsWindow = null;
            }
        }

        public void ShowDeviceNotSupportedDialog(string firmwareVersion, bool wrongTemplate = false)
        {
            deviceNotSupportedDialog =
                (DeviceNotSupportedDialog)iocRepository.GetDeviceNotSupportedDialog(firmwareVersion, wrongTemplate);
            ShowDialog(deviceNotSupportedDialog);
            deviceNotSupportedDialog = null;
        }

        public void CloseDeviceNotSupportedDialog()
        {
            if (deviceNotSupportedDialog != null)
            {
                deviceNotSupportedDialog.Close();
                deviceNotSupportedDialog = null;
            }
        }

        public void ShowDefaultCancelDialog(object content, string headerText)
        {
            // Message and header are set on the view model before the blocking show. DataContext
            // must implement IDefaultCancelDialogViewModel or the cast throws.
            defaultCancelDialog = (DefaultCancelDialog)iocRepository.GetDefaultCancelDialog();
            ((IDefaultCancelDialogViewModel)defaultCancelDialog.DataContext).Message = content;
            ((IDefaultCancelDialogViewModel)defaultCancelDialog.DataContext).HeaderText = headerText;
            ShowDialog(defaultCancelDialog);
            defaultCancelDialog = null;
        }

        public void ShowDialog(string dialogName, params Parameter[] parameters)
        {
            // Resolves the IDialogBase registered under dialogName with any extra Autofac
            // parameters. Its show is not awaited, so this method returns as soon as the dialog
            // has been started.
            var dialog = componentContext.ResolveNamed<IDialogBase>(dialogName, parameters);
            dialog.ShowDialogAsync();
        }

        public void ShowProjectScope()
        {
            projectScopeDialog = iocRepository.GetProjectScopeDialog();
            ShowDialog(projectScopeDialog);
            projectScopeDialog = null;
        }

        public void CloseDefaultCancelDialog()
        {
            if (defaultCancelDialog != null)
            {
                defaultCancelDialog.Close();
                defaultCancelDialog = null;
            }
        }

        public bool ShowWorkInProgressDialog(IEnumerable<IWorkInProgressPlugin> items, bool onlyProjectDependency)
        {
            // The plugins and flag are set on the dialog's view model before the blocking show.
            // ShouldCloseObvobex is read from the same view model after the dialog closes, so the
            // return value reflects the user's choice.
            closeWorkInProgressDialog = iocRepository.GetCloseDialog();
            WpfHelperHacks.SetAlignment();
            ((ICloseDialogViewModel)closeWorkInProgressDialog.DataContext).WorkInProgressPlugins = items;
            ((ICloseDialogViewModel)closeWorkInProgressDialog.DataContext).OnlyProjectDependency = onlyProjectDependency;
            ShowDialog(closeWorkInProgressDialog);
            return ((ICloseDialogViewModel)closeWorkInProgressDialog.DataContext).ShouldCloseObvobex;
        }

        public void CloseWorkInProgressDialog()
        {
            // The field is not cleared here, so ShowWorkInProgressDialog can still read its view
            // model after the window closes.
            if (closeWorkInProgressDialog != null)
            {
                closeWorkInProgressDialog.Close();
            }
        }

        public void CloseCreateNewProjectWindow()
        {
            if (createNewProjectWindow != null)
            {
                createNewProjectWindow.Close();
                createNewProjectWindow = null;
            }
        }

        public void ShowUndoHistory()
        {
            // The MouseCursor scope spans building and inserting the control, and is disposed even
            // if either step throws.
            using (MouseCursor.Create(null))
            {
                var control = iocRepository.GetUndoPopUpControl();
                WpfHelperHacks.SetAlignment();
                viewInjector.InsertIntoPopUpRegionUndo(control);
            }
        }

        public void ShowCommissioningPopup()
        {
            using (MouseCursor.Create(null))
            {
                var control = iocRepository.GetCommissioningPopup();
                WpfHelperHacks.SetAlignment();
                viewInjector.InsertIntoPopUpRegionCommissioning(control);
            }
        }

        public void OpenCommissioningPopup()
        {
            // The flag is set through the dispatcher, on an instance taken from the service
            // locator rather than from the injected dependencies.
            Dispatch.Action(() => { ServiceLocator.Current.GetInstance<OpenedProjectCommissioningButtonViewModel>().IsCommissioningWindowOpen = true; },
                DispatcherPriority.Normal, true);
        }

        public async void ShowImportProject()
        {

            openFileDialog.DefaultExt = ".obvobex";
            // Gives "<ObvobexProjects text>|*.obvobex", so only .obvobex files are listed.
            openFileDialog.Filter = string.Format("{0}|*{1}", Resources.Resources.ObvobexProjects, openFileDialog.DefaultExt);
            // Cleared so that no file name from an earlier import is preselected.
            openFileDialog.FileName = string.Empty;

            // Only true starts the import; false or null does nothing.
            if (openFileDialog.ShowDialog() == true)
            {
                // The file is opened read-only and stays open until the awaited import finishes,
                // because the await sits inside the using block; the factory is called on each
                // import.
                using (var obvobexStream = new FileStream(openFileDialog.FileName, FileMode.Open, FileAccess.Read))
                {
                    await projectImportOperation().Execute(obvobexStream, null);
                }
            }
        }

        public void ShowMessageService()
        {
            using (MouseCursor.Create(null))
            {
                var control = iocRepository.GetMessageServicePopUpControl();
                WpfHelperHacks.SetAlignment();
                viewInjector.InsertIntoPopUpRegionMessageService(control);
            }
        }

        public void ShowAboutBox()
        {
            var aboutBox = (AboutBox)iocRepository.GetAboutboxWindow();
            ShowDialog(aboutBox);
        }

        public void ShowTestControls()
        {
            var testControls = (TestControls)iocRepository.GetTestControlsWindow();
            ShowDialog(testControls);
        }

        public void ShowRestartDialog()
        {
            var restartDialog = iocRepository.GetShowRestartDialog();
            ShowDialog(restartDialog);
        }


        private static void ShowDialog(Window dialog)
        {
            // Without a Shell among the application's windows, the method returns and the dialog
            // is never shown.
            var shell = Application.Current.Windows.OfType<Shell>()
                                                    .FirstOrDefault();

            if (shell == null)
                return;
            dialog.Owner = shell;

            // Only the call that found the shell enabled re-enables it, so a dialog opened from
            // inside another dialog leaves the shell disabled until the outer one returns.
            if (shell.IsEnabled)
            {
                shell.IsEnabled = false;

                // The "UseShowModal" toggle picks WindowExtensions.ShowModal or WPF's
                // Window.ShowDialog, and both branches make the same choice.
                if (FeatureToggle.Instance["UseShowModal"])
                {
                    WindowExtensions.ShowModal(dialog);
                }
                else
                {
                    dialog.ShowDialog();
                }

                shell.IsEnabled = true;
            }
            else
            {
                if (FeatureToggle.Instance["UseShowModal"])
                {
                    WindowExtensions.ShowModal(dialog);
                }
                else
                {
                    dialog.ShowDialog();
                }
            }

            // Gives focus back to the shell after the dialog has closed.
            shell.Activate();
        }

        private bool IsUserNameSet()
        {
            var userName = settingsModel.UserName;
            // Trimming runs first, then CRLF pairs are removed. For example, "  \r\n  " becomes
            // empty and counts as unset, while "a\r\nb" becomes "ab" and counts as set.
            userName = userName.Trim();
            userName = userName.Replace("\r\n", string.Empty);
            if (string.IsNullOrEmpty(userName))
            {
                return false;
            }
            return true;
        }
    }
}
