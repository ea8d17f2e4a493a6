namespace Selsatia.Sollemex
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;

  using Autofac;

  using Selsatia.Sollemex.Core.Contracts.Navigation;
  using Selsatia.Sollemex.Core.Contracts.WorkInProgress;
  using Selsatia.Sollemex.Core.Dialogs;
  using Selsatia.Sollemex.Core.Interfaces;
  using Selsatia.Sollemex.Core.Interfaces.ViewModel;
  using Selsatia.Sollemex.Core.ViewModel;
  using Selsatia.Sollemex.Interactivity;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
  using Selsatia.Sollemex.Universal;
  using Selsatia.Sollemex.Universal.Extensions;
  using Selsatia.Sollemex.Universal.FeatureToggles;
  using Selsatia.Sollemex.Universal.Interfaces;
  using Selsatia.Sollemex.Universal.Interfaces.Core;

  using global::Sollemex.LegacyModule.Building.View;
  using global::Sollemex.LegacyModule.Common.View;
  using global::Sollemex.LegacyModule.Project.View;
  using Sollemex.Modules.SelsatiaDevice.View;

  /// <summary>
  /// Class ViewController.
  /// </summary>
  public class ViewController : IViewController
  {
        /// <summary>
        /// The view model factory
        /// </summary>
        private readonly IViewModelFactory viewModelFactory;

        /// <summary>
        /// The view injector
        /// </summary>
        private readonly IViewInjector viewInjector;

        /// <summary>
        /// The ioc repository
        /// </summary>
        private readonly IInversionOfControlRepository iocRepository;

        /// <summary>
        /// The navigation request performer
        /// </summary>
        private readonly INavigationRequestPerformer navigationRequestPerformer;

        /// <summary>
        /// The settings model
        /// </summary>
        private readonly ISettingsModel settingsModel;

        /// <summary>
        /// The create new project window
        /// </summary>
        private CreateNewProject createNewProjectWindow;

        /// <summary>
        /// The building wizard dialog
        /// </summary>
        private BuildingWizardDialog buildingWizardDialog;

        /// <summary>
        /// The structure dialog
        /// </summary>
        private DeviceStructureDialog deviceStructureDialog;

        /// <summary>
        /// The export window
        /// </summary>
        private ExportProjectDialog exportProjectWindow;

        /// <summary>
        /// The show firmware update
        /// </summary>
        private Window showFirmwareUpdateWindow;

        /// <summary>
        /// The show logfiles window
        /// </summary>
        private LogfilesDialog logfiles;

        /// <summary>
        /// The settings window
        /// </summary>
        private Settings settingsWindow;

        /// <summary>
        /// The device not supported dialog
        /// </summary>
        private DeviceNotSupportedDialog deviceNotSupportedDialog;

        /// <summary>
        /// The default cancel dialog
        /// </summary>
        private DefaultCancelDialog defaultCancelDialog;

        /// <summary>
        /// The close work in progress dialog
        /// </summary>
        private Window closeWorkInProgressDialog;

        /// <summary>
        /// The autofac container
        /// </summary>
        private IComponentContext componentContext;

        /// <summary>
        /// The username window
        /// </summary>
        private Window usernameWindow;

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewController"/> class.
        /// </summary>
        /// <param name="viewInjector">The view injector.</param>
        /// <param name="iocRepository">The ioc repository.</param>
        /// <param name="viewModelFactory">The view model factory.</param>
        /// <param name="navigationRequestPerformer">The navigation request performer.</param>
        /// <param name="settingsModel">The settings model.</param>
        /// <param name="componentContext">The autofac container.</param>
        public ViewController(
            IViewInjector viewInjector,
            IInversionOfControlRepository iocRepository,
            IViewModelFactory viewModelFactory,
            INavigationRequestPerformer navigationRequestPerformer,
            ISettingsModel settingsModel,
            IComponentContext componentContext)
        {
            // componentContext is used only by the named-dialog overload of ShowDialog. All other
            // windows come through iocRepository.
            this.componentContext = componentContext;
            this.settingsModel = settingsModel;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.viewInjector = viewInjector;
            this.iocRepository = iocRepository;
            this.viewModelFactory = viewModelFactory;
        }

        /// <summary>
        /// Shows the start screen.
        /// </summary>
        public void ShowStartScreen()
        {
            // Navigate to the project list first, so it is already in the middle region behind the
            // user name dialog that may follow.
            this.navigationRequestPerformer.PerformNavigation("UserProjects", "MiddleRegion", null, true);

            if (!this.IsUserNameSet())
            {
                // Held in a field only while the dialog is open. ShowDialog blocks until it
                // closes, and the field is cleared right after.
                this.usernameWindow = this.iocRepository.GetAskUserNameDialog();
                ShowDialog(this.usernameWindow);
                this.usernameWindow = null;
            }
        }

        /// <summary>
        /// Shows the settings.
        /// </summary>
        public void ShowSettings()
        {
            // The cast throws InvalidCastException if the repository returns another window type.
            // The field is set only while the dialog is open, so CloseSettings can close it from
            // code running during the modal call. After the dialog returns, CloseSettings does
            // nothing.
            this.settingsWindow = (Settings)this.iocRepository.GetSettingsViewModel();
            ShowDialog(this.settingsWindow);
            this.settingsWindow = null;
        }

        /// <summary>
        /// Shows the export project.
        /// </summary>
        public void ShowExportProject()
        {
            this.exportProjectWindow =
              (ExportProjectDialog)this.iocRepository.GetExportProjectWindow();
            ShowDialog(this.exportProjectWindow);
            this.exportProjectWindow = null;
        }

        /// <summary>
        /// Inserts the and resolve firmware update dialog.
        /// </summary>
        public void ShowFirmwareUpdate()
        {
            this.showFirmwareUpdateWindow = this.iocRepository.GetFirmwareUpdate();
            ShowDialog(this.showFirmwareUpdateWindow);
            this.showFirmwareUpdateWindow = null;
        }

        /// <summary>
        /// Closes the firmware update.
        /// </summary>
        public void CloseFirmwareUpdate()
        {
            // This is non-null only while ShowFirmwareUpdate is blocked in ShowDialog, so a call
            // at any other time does nothing.
            if (this.showFirmwareUpdateWindow != null)
            {
                this.showFirmwareUpdateWindow.Close();
                this.showFirmwareUpdateWindow = null;
            }
        }

        /// <summary>
        /// Shows the logfiles.
        /// </summary>
        public void ShowLogFiles()
        {
            this.logfiles = (LogfilesDialog)this.iocRepository.GetLogfilesDialog();
            ShowDialog(this.logfiles);
        }

        /// <summary>
        /// Shows the create new project.
        /// </summary>
        public void ShowCreateNewProject()
        {
            this.createNewProjectWindow = (CreateNewProject)this.iocRepository.GetCreateNewProjectWindow();
            ShowDialog(this.createNewProjectWindow);
            this.createNewProjectWindow = null;
        }

        /// <summary>
        /// Shows the building wizard.
        /// </summary>
        public void ShowBuildingWizard()
        {
            this.buildingWizardDialog = (BuildingWizardDialog)this.iocRepository.GetBuildingWizardDialog();
            ShowDialog(this.buildingWizardDialog);
            this.buildingWizardDialog = null;
        }

        /// <summary>
        /// Closes the build dialog.
        /// </summary>
        public void CloseBuildingWizard()
        {
            if (this.buildingWizardDialog != null)
            {
                this.buildingWizardDialog.Close();
                this.buildingWizardDialog = null;
            }
        }

        /// <summary>
        /// Closes the settings.
        /// </summary>
        public void CloseSettings()
        {
            if (this.settingsWindow != null)
            {
                this.settingsWindow.Close();
                this.settingsWindow = null;
            }
        }

        /// <summary>
        /// Shows the device structure dialog.
        /// </summary>
        public void ShowDeviceStructureDialog()
        {
            this.deviceStructureDialog = (DeviceStructureDialog)this.iocRepository.GetDeviceStructureDialog();
            ShowDialog(this.deviceStructureDialog);
            this.deviceStructureDialog = null;
        }

        /// <summary>
        /// Shows the device not supported dialog.
        /// </summary>
        public void ShowDeviceNotSupportedDialog()
        {
            this.deviceNotSupportedDialog =
            (DeviceNotSupportedDialog)this.iocRepository.GetDeviceNotSupportedDialog();
            ShowDialog(this.deviceNotSupportedDialog);
            this.deviceNotSupportedDialog = null;
        }

        /// <summary>
        /// Closes the device not supported dialog.
        /// </summary>
        public void CloseDeviceNotSupportedDialog()
        {
            if (this.deviceNotSupportedDialog != null)
            {
                this.deviceNotSupportedDialog.Close();
                this.deviceNotSupportedDialog = null;
            }
        }

        /// <summary>
        /// Shows the default cancel dialog.
        /// </summary>
        /// <param name="content"></param>
        /// <param name="headerText">Text in the header</param>
        public void ShowDefaultCancelDialog(object content, string headerText)
        {
            // The data context must implement IDefaultCancelDialogViewModel or the casts below
            // throw. Message and header are set before the window is shown, so they are in place
            // when it first renders.
            this.defaultCancelDialog = (DefaultCancelDialog)this.iocRepository.GetDefaultCancelDialog();
            ((IDefaultCancelDialogViewModel)this.defaultCancelDialog.DataContext).Message = content;
            ((IDefaultCancelDialogViewModel)this.defaultCancelDialog.DataContext).HeaderText = headerText;

            ShowDialog(this.defaultCancelDialog);
            this.defaultCancelDialog = null;
        }

        /// <summary>
        /// Shows the dialog registered under the given name.
        /// </summary>
        /// <param name="dialogName"></param>
        /// <param name="parameters">The parameters.</param>
        public void ShowDialog(string dialogName, params Autofac.Core.Parameter[] parameters)
        {
            // Throws if no IDialogBase is registered under dialogName. The parameters go to the
            // resolved component's constructor.
            var dialog = this.componentContext.ResolveNamed<IDialogBase>(dialogName, parameters);

            // This path does not go through the private ShowDialog, so the Shell is not disabled.
            // This method does not wait on the call's result.
            dialog.ShowDialogAsync();
        }

        /// <summary>
        /// Closes the default cancel dialog.
        /// </summary>
        public void CloseDefaultCancelDialog()
        {
            if (this.defaultCancelDialog != null)
            {
                this.defaultCancelDialog.Close();
                this.defaultCancelDialog = null;
            }
        }

        /// <summary>
        /// Shows the work in progress dialog.
        /// </summary>
        /// <param name="items"> items</param>
        /// <param name="onlyProjectDependency"> true if only project related plugins should be
        /// shown</param>
        /// <returns> If obvobex should be closed</returns>
        public bool ShowWorkInProgressDialog(IEnumerable<IWorkInProgressPlugin> items, bool onlyProjectDependency)
        {
            // The field stays set after the dialog closes, so the view model can still be read for
            // the result below.
            this.closeWorkInProgressDialog = this.iocRepository.GetCloseDialog();

            WpfHelperHacks.SetAlignment();

            ((ICloseDialogViewModel)this.closeWorkInProgressDialog.DataContext).WorkInProgressPlugins = items;
            ((ICloseDialogViewModel)this.closeWorkInProgressDialog.DataContext).OnlyProjectDependency =
                onlyProjectDependency;

            ShowDialog(this.closeWorkInProgressDialog);

            // Read after the modal call returns. If no Shell window exists, the dialog is never
            // shown and this returns whatever ShouldCloseObvobex held beforehand.
            return ((ICloseDialogViewModel)this.closeWorkInProgressDialog.DataContext).ShouldCloseObvobex;
        }

        /// <summary>
        /// Closes the work in progress dialog.
        /// </summary>
        public void CloseWorkInProgressDialog()
        {
            if (this.closeWorkInProgressDialog != null)
            {
                this.closeWorkInProgressDialog.Close();
            }
        }

        /// <summary>
        /// Closes the structure dialog.
        /// </summary>
        public void CloseDeviceStructureDialog()
        {
            if (this.deviceStructureDialog != null)
            {
                this.deviceStructureDialog.Close();
                this.deviceStructureDialog = null;
            }
        }

        /// <summary>
        /// Closes the create new project window.
        /// </summary>
        public void CloseCreateNewProjectWindow()
        {
            if (this.createNewProjectWindow != null)
            {
                this.createNewProjectWindow.Close();
                this.createNewProjectWindow = null;
            }
        }

        /// <summary>
        /// Shows the undo history.
        /// </summary>
        public void ShowUndoHistory()
        {
            // The using block disposes the cursor object even when creating or inserting the
            // control throws.
            using (MouseCursor.Create(null))
            {
                // A new view model and control are built on each call and then inserted into the
                // undo popup region.
                IUndoRedoListViewModel viewModel = this.viewModelFactory.CreateUndoListViewModel();
            UserControl control = this.iocRepository.GetUndoPopUpControl(viewModel);
                WpfHelperHacks.SetAlignment();
                this.viewInjector.InsertIntoPopUpRegionUndo(control);
            }
        }

        /// <summary>
        /// Shows the message service.
        /// </summary>
        public void ShowMessageService()
        {
            using (MouseCursor.Create(null))
            {
                var control = this.iocRepository.GetMessageServicePopUpControl();

                WpfHelperHacks.SetAlignment();
                this.viewInjector.InsertIntoPopUpRegionMessageService(control);
            }
        }

        /// <summary>
        /// Shows the about window.
        /// </summary>
        public void ShowAboutBox()
        {
            // Not kept in a field, so no Close method here can reach this dialog.
            AboutBox aboutbox = (AboutBox)this.iocRepository.GetAboutboxWindow();
            ShowDialog(aboutbox);
        }

        /// <summary>
        /// Shows the test controls.
        /// </summary>
        public void ShowTestControls()
        {
            TestControls testcontrols = (TestControls)this.iocRepository.GetTestControlsWindow();
            ShowDialog(testcontrols);
        }

        /// <summary>
        /// Shows the restart dialog.
        /// </summary>
        public void ShowRestartDialog()
        {
            Window restartdialog = this.iocRepository.GetShowRestartDialog();
            ShowDialog(restartdialog);
        }

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <param name="dialog">The dialog.</param>
        private static void ShowDialog(Window dialog)
        {
            // getting main window witch is active to get at least one window of actually this application
            Window appMainWindow = Application.Current.Windows.OfType<Shell>().FirstOrDefault();

            // if window == null return
            if (appMainWindow == null)
            {
                // Without a Shell window nothing is shown and the call returns at once. Callers
                // then carry on as if the dialog had been closed.
                return;
            }

            // setting owner of the new window to main window
            dialog.Owner = appMainWindow;

            // if main window enabled do main window disable
            if (appMainWindow.IsEnabled)
            {
                // Only the call that found the Shell enabled disables it and later re-enables it.
                // A dialog opened from within another dialog finds the Shell already disabled and
                // leaves it so, and the outer call restores it.
                appMainWindow.IsEnabled = false;

                // if feature toggle "UseShowModal" is enabled do show modal
                if (FeatureToggle.Instance["UseShowModal"])
                {
                    // The feature toggle is read on every call, so its value at show time picks
                    // the display method.
                    dialog.ShowModal();
                }
                else
                {
                    // else do show normal
                    dialog.ShowDialog();
                }

                // and finally activate and enable main window again
                appMainWindow.Activate();
                // Re-enabled after Activate, and only on the path that disabled it.
                appMainWindow.IsEnabled = true;
            }
            else
            {
                // if feature toggle "UseShowModal" is enabled do show modal
                if (FeatureToggle.Instance["UseShowModal"])
                {
                    // Same choice as above, but the Shell is left disabled for the outer call to
                    // restore.
                    dialog.ShowModal();
                }
                else
                {
                    // else do show normal
                    dialog.ShowDialog();
                }
            }

            // and finally activate main window again
            appMainWindow.Activate();
        }

        /// <summary>
        /// Determines whether [is user name set].
        /// </summary>
        /// <returns><c>true</c> if [is user name set]; otherwise, <c>false</c>.</returns>
        private bool IsUserNameSet()
        {
            // UserName must not be null here, or Trim throws a NullReferenceException.
            string userName = this.settingsModel.UserName;
            userName = userName.Trim();
            userName = userName.Replace("\r\n", string.Empty);

            // Whitespace-only names count as unset. For example, "  \r\n " trims to "" and returns
            // false.
            if (string.IsNullOrEmpty(userName))
            {
                return false;
            }

            return true;
        }
    }
}
