namespace Selsatia.Sollemex
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using Autofac;

    using Selsatia.Sollemex.Core;
    using Selsatia.Sollemex.Core.Commissioning;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Core.Contracts.Projects.Operations;
    using Selsatia.Sollemex.Core.Contracts.WorkInProgress;
    using Selsatia.Sollemex.Core.Interfaces;
    using Selsatia.Sollemex.Core.Ui;
    using Selsatia.Sollemex.Core.Ui.Buildings;
    using Selsatia.Sollemex.Core.Ui.Common;
    using Selsatia.Sollemex.Core.Ui.DataPoints.Views;
    using Selsatia.Sollemex.Core.Ui.Interfaces;
    using Selsatia.Sollemex.Core.Ui.Interfaces.Dialogs;
    using Selsatia.Sollemex.Core.Ui.Project;
    using Selsatia.Sollemex.Core.Ui.Releases;
    using Selsatia.Sollemex.Interactivity;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.FileDialog;
    using Selsatia.Sollemex.Universal.FeatureToggles;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces.Core;
    using Selsatia.Sollemex.Universal.Localization;
    using Microsoft.Practices.ServiceLocation;
    using Selsatia.Sollemex.ViewModel;
    using Sollemex.Resources;

    /// <summary>
    /// Opens and closes the program's dialogs and pop-ups. The window fields keep the open instance
    /// so that the matching Close method can reach it.
    /// </summary>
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
        private readonly INavigationHistory navigationHistory;
        private readonly Func<IDialogBase> messageDialogCreator;
        private readonly IApplication application;
        private CreateNewProject createNewProjectWindow;
        private BuildingWizardDialog buildingWizardDialog;
        private Window showFirmwareUpdateWindow;
        private LogfilesDialog logfiles;
        private Sollemex.Core.Ui.Common.Settings settingsWindow;
        private DefaultCancelDialog defaultCancelDialog;
        private Window projectScopeDialog;
        private FeatureToggleList featureToggleList;

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewController"/> class.
        /// </summary>
        /// <param name="viewInjector">
        /// The viewInjector.
        /// </param>
        /// <param name="iocRepository">
        /// The inversion of control Repository.
        /// </param>
        /// <param name="navigationRequestPerformer">
        /// The navigation request performer.
        /// </param>
        /// <param name="settingsModel">
        /// The injected SettingsModel.
        /// </param>
        /// <param name="application">The injected Application.</param>
        /// <param name="componentContext">
        /// The injected context
        /// </param>
        /// <param name="asyncResultNotifier">
        /// The injected asyncResultNotifier
        /// </param>
        /// <param name="openFileDialog">
        /// The injected openFileDialog
        /// </param>
        /// <param name="projectImportOperation">The project import operation factory.</param>
        /// <param name="navigationHistory"> The interface for the history of navigations.</param>
        /// <param name="messageDialogCreator">A factory for creating message dialogs.</param>
        public ViewController(
            IViewInjector viewInjector,
            IInversionOfControlRepository iocRepository,
            INavigationRequestPerformer navigationRequestPerformer,
            ISettingsModel settingsModel,
            IComponentContext componentContext,
            IAsyncResultNotifier asyncResultNotifier,
            IOpenFileDialog openFileDialog,
            Func<IProjectImportOperation> projectImportOperation,
            INavigationHistory navigationHistory,
            IApplication application,
            Func<IDialogBase> messageDialogCreator)
        {
            this.application = application;
            this.messageDialogCreator = messageDialogCreator;
            this.componentContext = componentContext;
            this.settingsModel = settingsModel;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.viewInjector = viewInjector;
            this.iocRepository = iocRepository;
            this.asyncResultNotifier = asyncResultNotifier;
            this.openFileDialog = openFileDialog;
            this.projectImportOperation = projectImportOperation;
            this.navigationHistory = navigationHistory;
        }

        /// <summary>
        /// Show Modaly
        /// </summary>
        /// <param name="dialog">The dialog window to be shown</param>
        /// <returns>the result from dialog window</returns>
        public bool? ShowDialog(Window dialog)
        {
            // Every modal dialog is owned by the Shell window; without one nothing is shown and
            // null is returned.
            Window mainWindow = this.application.GetWindow<Shell>();
            if (mainWindow == null)
            {
                return null;
            }

            dialog.Owner = mainWindow;

            // The main window is disabled while the dialog is open so it cannot take input.
            if (mainWindow.IsEnabled)
            {
                mainWindow.IsEnabled = false;
            }

            // The "UseShowModal" feature toggle chooses between the ShowModal extension and the
            // standard WPF ShowDialog.
            bool? result = FeatureToggle.Instance["UseShowModal"]
                               ? dialog.ShowModal()
                               : dialog.ShowDialog();

            // The main window is re-enabled and activated again after the dialog closes, so focus
            // returns to it.
            mainWindow.IsEnabled = true;
            mainWindow.Activate();
            return result;
        }

        /// <summary>
        /// Shows the Start-screen.
        /// </summary>
        public void ShowStartScreen()
        {
            this.navigationRequestPerformer.PerformNavigation(
                "UserProjects",
                "MiddleRegion");
            this.navigationRequestPerformer.PerformNavigation(
                "UpdateButton",
                "CommissioningRegion");
            // A user name is required. If the dialog is not finished by the time this check runs,
            // or the user cancels, the main window is closed.
            if (!this.IsUserNameSet())
            {
                var dialogTask = this.componentContext.Resolve<UserNameDialogViewModel>().ShowDialogAsync();
                // Result is read only after IsCompleted is true, so this call does not block.
                if (!dialogTask.IsCompleted || dialogTask.Result.Label.Equals(Sollemex.Resources.Resources.Cancel))
                {
                    Application.Current.MainWindow.Close();
                }
            }
        }

        /// <summary>
        /// Shows the settings.
        /// </summary>
        public void ShowSettings()
        {
            this.settingsWindow = (Sollemex.Core.Ui.Common.Settings)this.iocRepository.GetSettingsViewModel();
            this.ShowDialog(this.settingsWindow);
            // The field is cleared after the modal call returns so that CloseSettings does nothing
            // on a window that is already gone.
            this.settingsWindow = null;
        }

        /// <summary>
        /// Shows the FirmwareUpdate Window.
        /// </summary>
        public void ShowFirmwareUpdate()
        {
            this.showFirmwareUpdateWindow = this.iocRepository.GetFirmwareUpdate();
            this.asyncResultNotifier.FirmwareUpdateVisible = true;
            this.ShowDialog(this.showFirmwareUpdateWindow);
            this.CloseFirmwareUpdate();
        }

        /// <summary>
        /// Closes the firmware update.
        /// </summary>
        public void CloseFirmwareUpdate()
        {
            // This only clears the visibility flag and the reference; it does not close the window
            // itself.
            if (this.showFirmwareUpdateWindow != null)
            {
                this.asyncResultNotifier.FirmwareUpdateVisible = false;
                this.showFirmwareUpdateWindow = null;
            }
        }

        /// <summary>
        /// The show log files.
        /// </summary>
        public void ShowLogFiles()
        {
            this.logfiles = (LogfilesDialog)this.iocRepository.GetLogfilesDialog();

            this.ShowDialog(this.logfiles);
        }

        /// <summary>
        /// Shows the create new project.
        /// </summary>
        public void ShowCreateNewProject()
        {
            this.createNewProjectWindow = (CreateNewProject)this.iocRepository.GetCreateNewProjectWindow();
            this.ShowDialog(this.createNewProjectWindow);
            this.createNewProjectWindow = null;
        }

        /// <summary>
        /// Shows the building wizard.
        /// </summary>
        public void ShowBuildingWizard()
        {
            this.buildingWizardDialog = (BuildingWizardDialog)this.iocRepository.GetBuildingWizardDialog();
            this.ShowDialog(this.buildingWizardDialog);
            this.buildingWizardDialog = null;
        }

        /// <summary>
        /// Closes the building wizard.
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
        /// The message and header are set on the view model before showing, because ShowDialog
        /// blocks until the dialog closes.
        /// </summary>
        public void ShowDefaultCancelDialog(object content, string headerText)
        {
            this.defaultCancelDialog = (DefaultCancelDialog)this.iocRepository.GetDefaultCancelDialog();

            ((IDefaultCancelDialogViewModel)this.defaultCancelDialog.DataContext).Message = content;
            ((IDefaultCancelDialogViewModel)this.defaultCancelDialog.DataContext).HeaderText = headerText;

            this.ShowDialog(this.defaultCancelDialog);
            this.defaultCancelDialog = null;
        }

        /// <summary>
        /// Shows the dialog registered under the given name.
        /// </summary>
        /// <param name="dialogName">The name of the dialog.</param>
        /// <param name="parameters">The parameters for resolving the dialog.</param>
        public void ShowDialog(string dialogName, params Autofac.Core.Parameter[] parameters)
        {
            // The dialog is resolved by its registration name and shown asynchronously, without
            // waiting for the result.
            this.componentContext.ResolveNamed<IDialogBase>(dialogName, parameters).ShowDialogAsync();
        }

        /// <summary>
        /// Shows the project scope.
        /// </summary>
        public void ShowProjectScope()
        {
            this.projectScopeDialog = this.iocRepository.GetProjectScopeDialog();
            this.ShowDialog(this.projectScopeDialog);
            this.projectScopeDialog = null;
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
        /// Shows the work in progress dialog for closing project.
        /// </summary>
        /// <returns>
        /// Returns <c>true</c> if work can go on.
        /// </returns>
        public bool ShowWorkInProgressDialogForCloseProject()
        {
            return this.ShowWorkInProgressDialog(WorkInProgressCommandRequestEnum.CloseProject);
        }

        /// <summary>
        /// Shows the work in progress dialog for closing the Obvobex-application.
        /// </summary>
        /// <returns>
        /// Returns <c>true</c> if work can go on.
        /// </returns>
        public bool ShowWorkInProgressDialogForCloseObvobex()
        {
            return this.ShowWorkInProgressDialog(WorkInProgressCommandRequestEnum.CloseObvobex);
        }

        /// <summary>
        /// The show available updates.
        /// </summary>
        public void ShowAvailableUpdates()
        {
            // A wait cursor is shown while the pop-up is built and placed in its region, then
            // restored when the block ends.
            using (MouseCursor.Create())
            {
                var updateListView = this.iocRepository.GetShowAvailableUpdatesControl() as UserControl;
                WpfHelperHacks.SetAlignment();
                this.viewInjector.InsertIntoPopUpRegionUpdate(updateListView);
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
        /// The show undo history.
        /// </summary>
        public void ShowUndoHistory()
        {
            using (MouseCursor.Create())
            {
                var undoPopUpControl = this.iocRepository.GetUndoPopUpControl() as UserControl;
                WpfHelperHacks.SetAlignment();
                this.viewInjector.InsertIntoPopUpRegionUndo(undoPopUpControl);
            }
        }

        public void ShowCommissioningPopup()
        {
            using (MouseCursor.Create())
            {
                var commissioningPopUpControl = this.iocRepository.GetCommissioningPopup() as UserControl;
                WpfHelperHacks.SetAlignment();
                this.viewInjector.InsertIntoPopUpRegionCommissioning(commissioningPopUpControl);
            }
        }

        public void OpenCommissioningPopup()
        {
            // The work is marshalled through Dispatch, since view models are being changed from
            // what may be a non-UI thread.
            Dispatch.Action(() =>
            {
                var openedProjectCommissioningButtonViewModel = ServiceLocator.Current.GetInstance<OpenedProjectCommissioningButtonViewModel>();
                openedProjectCommissioningButtonViewModel.IsCommissioningWindowOpen = true;
            });
        }

        public void OpenAvailableUpdates()
        {
            Dispatch.Action(() =>
            {
                var releasedUpdatesViewModel = ServiceLocator.Current.GetInstance<IReleasedUpdatesViewModel>();
                releasedUpdatesViewModel.ShowReleasedUpdatesCommand.Execute(null);
            });
        }

        /// <summary>
        /// The import project action method. 
        /// Imports a Project
        /// </summary>
        public void ShowImportProject()
        {
            // FileName is reset so that an earlier selection is not offered again. Example: with
            // ".obvobex" the filter becomes "<ObvobexProjects>|*..obvobex", because DefaultExt already has its
            // dot.
            this.openFileDialog.DefaultExt = ".obvobex";
            this.openFileDialog.Filter = SafeString.Format("{0}|*.{1}", Sollemex.Resources.Resources.ObvobexProjects, this.openFileDialog.DefaultExt);
            this.openFileDialog.FileName = string.Empty;
            bool? dialogResult = this.openFileDialog.ShowDialog();
            // A null or false dialog result means the user cancelled and nothing is imported.
            if (dialogResult ?? false)
            {
                // The file is opened read-only and closed once the import operation returns.
                using (var file = new FileStream(this.openFileDialog.FileName, FileMode.Open, FileAccess.Read))
                using (MouseCursor.Create())
                {
                    this.projectImportOperation().Execute(file);
                }
            }
        }

        /// <summary>
        /// The show message service.
        /// </summary>
        public void ShowMessageService()
        {
            using (MouseCursor.Create())
            {
                var messageServiceControl = this.iocRepository.GetMessageServicePopUpControl() as UserControl;
                WpfHelperHacks.SetAlignment();
                this.viewInjector.InsertIntoPopUpRegionMessageService(messageServiceControl);
            }
        }

        /// <summary>
        /// Shows the about box.
        /// </summary>
        public void ShowAboutBox()
        {
            var aboutboxWindow = (AboutBox)this.iocRepository.GetAboutboxWindow();
            this.ShowDialog(aboutboxWindow);
        }

        public void ShowTestControls()
        {
            var testControlsWindow = (TestControls)this.iocRepository.GetTestControlsWindow();
            this.ShowDialog(testControlsWindow);
        }

        public void ShowFeatureToggle()
        {
            this.featureToggleList = (FeatureToggleList)this.iocRepository.GetFeatureTogglesWindow();
            this.ShowDialog(this.featureToggleList);
            this.featureToggleList = null;
        }

        public void CloseFeatureToggle()
        {
            if (this.featureToggleList != null)
            {
                // InvalidOperationException from Close is ignored so the reference is still
                // cleared below.
                try
                {
                    this.featureToggleList.Close();
                }
                catch (InvalidOperationException)
                {
                    // ignored
                }

                this.featureToggleList = null;
            }
        }

        /// <summary>
        /// Diaog-Box with a restart to change the language.
        /// </summary>
        public void ShowLanguageRestartDialog()
        {
            var dialog = this.iocRepository.GetShowLanguageRestartDialog();
            this.ShowDialog(dialog);
        }

        /// <summary>
        /// Generic restart dialog.
        /// </summary>
        /// <param name="title">The dialog title (shows in dialog title bar)</param>
        /// <param name="header">The dialog header (shows in dialog header part)</param>
        /// <param name="content">The dialog content (shows in dialog content part)</param>
        /// <param name="footer">The dialog footer (shows in dialog footer part)</param>
        public void ShowGenericRestartDialog(string title, string header, string content, string footer = null)
        {
            var dialog = this.iocRepository.GetShowGenericRestartDialog(title, header, content, footer);
            this.ShowDialog(dialog);
        }

        /// <summary> Shows the firmware missing dialog. </summary>
        /// <param name="macAddress"> The mac address. </param>
        public void ShowFirmwareMissingDialog(string macAddress)
        {
            // The dialog is named "FirmwareIssueDialog"; if the resolved object does not implement
            // IFirmwareIssueDialogViewModel, nothing is shown.
            var dialog = this.componentContext.ResolveNamed<IDialogBase>("FirmwareIssueDialog")
                as IFirmwareIssueDialogViewModel;
            if (dialog != null)
            {
                dialog.SetFirmwareMissingContext(macAddress);
                ((IDialogBase)dialog).ShowDialogAsync();
            }
        }

        /// <summary> Shows the firmware outdated dialog. </summary>
        /// <param name="macAddress"> The mac address. </param>
        /// <param name="deviceVersion"> The device version. </param>
        /// <param name="templateVersion"> The template version. </param>
        public void ShowFirmwareMismatchDialog(string macAddress, string deviceVersion, string templateVersion)
        {
            var dialog = this.componentContext.ResolveNamed<IDialogBase>("FirmwareIssueDialog")
                as IFirmwareIssueDialogViewModel;
            if (dialog != null)
            {
                dialog.SetFirmwareOutdatedContext(macAddress, deviceVersion, templateVersion);
                ((IDialogBase)dialog).ShowDialogAsync();
            }
        }

        public void ShowFirmwareMismatchDialog(string templateName, string templateVersion)
        {
            var dialog = this.componentContext.ResolveNamed<IDialogBase>("FirmwareIssueDialog")
                as IFirmwareIssueDialogViewModel;
            if (dialog != null)
            {
                dialog.SetFirmwareOutdatedContext(templateName, templateVersion);
                ((IDialogBase)dialog).ShowDialogAsync();
            }
        }

        public void ShowFirmwareNotSupportedDialog(string templateName, string templateVersion)
        {
            var dialog = this.componentContext.ResolveNamed<IDialogBase>("FirmwareIssueDialog")
                as IFirmwareIssueDialogViewModel;
            if (dialog != null)
            {
                dialog.SetFirmwareNotSupportedContext(templateName, templateVersion);
                ((IDialogBase)dialog).ShowDialogAsync();
            }
        }

        /// <summary>
        /// The dialog context is set before showing so that the dialog opens with the version
        /// details already filled in.
        /// </summary>
        public void ShowConfigurationNotSupportedDialog(string templateName, string templateVersion, string minObvobexVersion)
        {
            var dialog = this.componentContext.ResolveNamed<IDialogBase>("FirmwareIssueDialog")
                as IFirmwareIssueDialogViewModel;
            if (dialog != null)
            {
                dialog.SetApplicationOutdatedContext(templateName, templateVersion, minObvobexVersion);
                ((IDialogBase)dialog).ShowDialogAsync();
            }
        }

        public void ShowBigDatapointView()
        {
            var dataPointContainer = this.componentContext.Resolve<DataPointContainerWindow>();

            // To avoid double opening of the dialog
            if (this.navigationHistory.BreadcrumbItems.All(b => b.Entry.NavigationUri.OriginalString != ViewNames.DataPointContainerView))
            {
                this.ShowDialog(dataPointContainer);
            }
        }

        /// <summary>
        /// Returns true when the dialog closed with false or null; a true result from the dialog
        /// means work cannot go on.
        /// </summary>
        private bool ShowWorkInProgressDialog(WorkInProgressCommandRequestEnum requestedOperation)
        {
            var result = this.ShowDialog(this.iocRepository.GetWorkInProgressDialog(requestedOperation));
            return !(result ?? false);
        }

        private bool IsUserNameSet()
        {
            // A null UserName would throw here. Whitespace and CRLF sequences count as empty: "
            // \r\n " gives "" and so false.
            if (string.IsNullOrEmpty(this.settingsModel.UserName.Trim().Replace("\r\n", string.Empty)))
            {
                return false;
            }

            return true;
        }
    }
}
