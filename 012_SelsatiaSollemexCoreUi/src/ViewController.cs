/*
 * Opens, tracks and closes the application's modal windows, named dialogs and popup regions. Most
 * Show methods get a window from the IoC repository or the Autofac context and pass it to
 * ShowDialog. ShowDialog parents the window to the shell, disables the shell while the window runs
 * modally, and re-enables it afterwards unless commissioning enforcement is active. All of this
 * happens inside a main-window lock that is created and disposed around each call. Several windows
 * are kept in fields while they are shown, so the matching Close methods can close them from
 * outside the modal loop. The commissioning popup state (open flag, stays-open flag) is shared
 * with the nested lock type, which hides the popup for a dialog's duration and reopens it on
 * dispose.
 */
using System;
using System.Windows.Input;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Autofac;
using Autofac.Core;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Projects.Operations;
using Selsatia.Sollemex.Core.Contracts.ScanCertificate;
using Selsatia.Sollemex.Core.Contracts.WorkInProgress;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.Ui.ChangeLog;
using Selsatia.Sollemex.Core.Ui.CommissioningPopup;
using Selsatia.Sollemex.Core.Ui.Common;
using Selsatia.Sollemex.Core.Ui.Components.Slots;
using Selsatia.Sollemex.Core.Ui.ComponentConnection.View;
using Selsatia.Sollemex.Core.Ui.DataPoints.Views;
using Selsatia.Sollemex.Core.Ui.Dialogs;
using Selsatia.Sollemex.Core.Ui.Firmware;
using Selsatia.Sollemex.Core.Ui.Interfaces;
using Selsatia.Sollemex.Core.Ui.Interfaces.Dialogs;
using Selsatia.Sollemex.Core.Ui.Project;
using Selsatia.Sollemex.Core.Ui.Releases;
using Selsatia.Sollemex.Core.Ui.ScanCertificate;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Universal.FileDialog;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Mvvm;
using Microsoft.Practices.ServiceLocation;

namespace Selsatia.Sollemex.Core.Ui
{
    using Resources = Selsatia.Sollemex.Resources.Resources;
    using IInversionOfControlRepository = Selsatia.Sollemex.Core.Ui.Interfaces.IInversionOfControlRepository;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
    using IViewController = Selsatia.Sollemex.Core.Contracts.IViewController;
    using IViewInjector = Selsatia.Sollemex.Core.Interfaces.IViewInjector;

    /// <summary>
    /// Implements ICommissioningPopUpState itself, so the same instance can be handed to the nested
    /// lock type to read and reset IsCommissioningWindowOpen.
    /// </summary>
    internal class ViewController : NotifyBindableBase, IViewController, ICommissioningPopUpState, IWeakEventListenerHost
    {
        /// <summary>
        /// Filter for the import file dialog. The innermost call builds a combined entry covering
        /// the project, template and terminal extensions. The three outer AppendSingleFileFilter
        /// calls add one entry per extension, and the outermost adds an all-files entry. Because it
        /// is static, it is built once from the resource strings current at type initialisation.
        /// </summary>
        private static readonly string ImportableObvobexProjectsFilter = FileFilterHelper
            .AppendAllFilesFilter(
                FileFilterHelper.AppendSingleFileFilter(
                    FileFilterHelper.AppendSingleFileFilter(
                        FileFilterHelper.AppendSingleFileFilter(
                            FileFilterHelper.CreateMultipleFilesFilter(Resources.ImportableObvobexProjects,
                                Resources.ObvobexExtension, Resources.ObvobexProjectTemplateExtension,
                                Resources.TerminalExtension),
                            Resources.ObvobexProjects,
                            Resources.ObvobexExtension),
                        Resources.ObvobexProjectTemplate,
                        Resources.ObvobexProjectTemplateExtension),
                    Resources.TerminalProjects, Resources.TerminalExtension), Resources.AllFiles);

        private readonly IApplication application;
        /// <summary>
        /// Invoked on every ShowDialog call; the returned lock is disposed when that dialog
        /// returns. A null factory or a null result is tolerated by the using statement.
        /// </summary>
        private readonly Func<IObvobexMainWindowLock> createObvobexMainWindowLock;
        /// <summary>
        /// A fresh message dialog is created for each error reported by
        /// ExecuteWithIgnoreErrorDialog.
        /// </summary>
        private readonly Func<IDialogBase> messageDialogCreator;
        private readonly IAsyncResultNotifier asyncResultNotifier;
        private readonly ICommissioningEnforcement commissioningEnforcement;
        private readonly IComponentContext componentContext;
        /// <summary>
        /// A single lazily created dialog instance is reused across imports, which is why
        /// ShowImportProject resets Filter and FileName before every use.
        /// </summary>
        private readonly Lazy<IOpenFileDialog> openFileDialog;
        /// <summary>
        /// Factories rather than instances, so each import runs on a newly resolved operation
        /// object.
        /// </summary>
        private readonly Func<IProjectImportOperation> projectImportOperation;
        private readonly Func<ITemplateProjectImportOperation> templateProjectImportOperation;
        private readonly IInversionOfControlRepository iocRepository;
        private readonly INavigationHistory navigationHistory;
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly IFirmwareUpdatePackageCollection packageCollection;
        private readonly ISettingsModel settingsModel;
        private readonly Func<ITerminalProjectImportOperation> terminalProjectImportOperation;
        private readonly IMouseCursorFactory mouseCursorFactory;
        /// <summary>
        /// Resolved on first use, i.e. the first time a popup region is filled.
        /// </summary>
        private readonly Lazy<IViewInjector> viewInjector;
        /// <summary>
        /// Each window field below holds the window currently being shown, so a Close method can
        /// close it; null means nothing is open.
        /// </summary>
        private CreateNewProject createNewProjectWindow;
        private SelectProjectType selectProjectTypeWindow;
        private Window showFirmwareUpdateWindow;
        private LogfilesDialog logfiles;
        private Common.Settings settingsWindow;
        private ScanCertificateView scanCertificateWindow;
        private DefaultCancelDialog defaultCancelDialog;
        private Window buildingWizardDialog;

        /// <summary>
        /// Set only while the feature toggle window is shown; CloseFeatureToggle uses it to close
        /// the window from elsewhere.
        /// </summary>
        private FeatureToggleList featureToggleList;

        public ViewController(
            Lazy<IViewInjector> viewInjector,
            IInversionOfControlRepository iocRepository,
            INavigationRequestPerformer navigationRequestPerformer,
            ISettingsModel settingsModel,
            IComponentContext componentContext,
            IAsyncResultNotifier asyncResultNotifier,
            Lazy<IOpenFileDialog> openFileDialog,
            Func<IProjectImportOperation> projectImportOperation,
            INavigationHistory navigationHistory,
            IApplication application,
            Func<IDialogBase> messageDialogCreator,
            Func<ITerminalProjectImportOperation> terminalProjectImportOperation,
            IFirmwareUpdatePackageCollection packageCollection,
            Func<ITemplateProjectImportOperation> templateProjectImportOperation,
            ICommissioningEnforcement commissioningEnforcement,
            IMouseCursorFactory mouseCursorFactory,
            Func<IObvobexMainWindowLock> createObvobexMainWindowLock)
        {
            this.application = application;
            this.messageDialogCreator = messageDialogCreator;
            this.terminalProjectImportOperation = terminalProjectImportOperation;
            this.packageCollection = packageCollection;
            this.templateProjectImportOperation = templateProjectImportOperation;
            this.commissioningEnforcement = commissioningEnforcement;
            this.mouseCursorFactory = mouseCursorFactory;
            this.createObvobexMainWindowLock = createObvobexMainWindowLock;
            this.componentContext = componentContext;
            this.settingsModel = settingsModel;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.viewInjector = viewInjector;
            this.iocRepository = iocRepository;
            this.asyncResultNotifier = asyncResultNotifier;
            this.openFileDialog = openFileDialog;
            this.projectImportOperation = projectImportOperation;
            this.navigationHistory = navigationHistory;
            // Whenever commissioning enforcement's Active property changes,
            // OnForceCommissioningStaysOpen is queued onto the dispatcher. This keeps the shell's
            // enabled state and the CommissioningWindowStaysOpen binding in step with enforcement.
            // The observer is registered against this instance as host.
            PropertyObserverFactory
                .CreateStatic(commissioningEnforcement,
                    nameof(commissioningEnforcement.Active),
                    args => Dispatch.Action(() => OnForceCommissioningStaysOpen(args)))
                .Register(this);
        }

        /// <summary>
        /// Backed by the base class's Get/Set storage; the nested lock type sets it to false while
        /// a dialog is shown.
        /// </summary>
        public bool IsCommissioningWindowOpen
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Computed rather than stored, so its change notification is raised by
        /// OnForceCommissioningStaysOpen when enforcement toggles.
        /// </summary>
        public bool CommissioningWindowStaysOpen => commissioningEnforcement.Active;

        /// <summary>
        /// Returns null without showing anything when there is no application or no shell window.
        /// Otherwise it returns the result of ShowWindow.
        /// </summary>
        public bool? ShowDialog(Window dialog)
        {
            using (createObvobexMainWindowLock?.Invoke())
            {
                var shell = application?.GetWindow<Selsatia.Sollemex.Shell>();
                if (shell == null)
                {
                    return null;
                }

                // Setting Owner keeps the dialog above the shell and centred relative to it.
                dialog.Owner = shell;

                // The shell is disabled before the modal loop starts.
                EnableMainWindow(false);

                var result = ShowWindow(dialog);

                // Re-enable only when enforcement is inactive; while commissioning must stay open,
                // the shell stays disabled after the dialog closes.
                EnableMainWindow(!commissioningEnforcement.Active);

                return result;
            }
        }

        /// <summary>
        /// With the "UseShowModal" toggle off, the standard WPF ShowDialog is used; with it on, the
        /// ShowModal extension is used instead.
        /// </summary>
        public bool? ShowWindow(Window view)
        {
            if (!FeatureToggle.Instance["UseShowModal"])
            {
                return view.ShowDialog();
            }
            return view.ShowModal();
        }

        public void ShowStartScreen()
        {
            // Fills the middle region with the user projects view and the commissioning region
            // with the update button before any dialog appears.
            navigationRequestPerformer.PerformNavigation(ViewNames.UserProjects, "MiddleRegion", null);
            navigationRequestPerformer.PerformNavigation("UpdateButton", "CommissioningRegion", null);

            // The user name dialog is only shown when no name is set. Reading .Result blocks until
            // it completes. A null result closes the main window and skips the remaining start-up
            // dialogs.
            if (!IsUserNameSet() && componentContext.Resolve<IUserNameDialogViewModel>().ShowDialogAsync().Result == null)
            {
                Application.Current.MainWindow?.Close();
                return;
            }

            // Resolved before the branch so the same instance is used whether it runs directly or
            // inside the continuation.
            var oldProjectsDialog = componentContext.Resolve<IOldProjectsDialogViewModel>();

            // ShowVersionInformation returns false, so the old-projects check runs directly
            // through the else branch.
            if (ShowVersionInformation())
            {
                // ContinueWith runs the old-projects check once the version dialog task completes,
                // whatever its outcome.
                componentContext.Resolve<IVersionInformationDialogViewModel>().ShowDialogAsync()
                    .ContinueWith(_ => oldProjectsDialog.ShowIfNecessary());
            }
            else
            {
                oldProjectsDialog.ShowIfNecessary();
            }
        }

        public void ShowSettings()
        {
            // The cast throws InvalidCastException if the repository returns another type. The
            // field is cleared once the modal dialog returns, so CloseSettings then does nothing.
            settingsWindow = (Common.Settings) iocRepository.GetSettingsViewModel();
            ShowDialog(settingsWindow);
            settingsWindow = null;
        }

        public void ShowScanView(IScanRequest scanRequest, IServiceObject deviceOrComponent)
        {
            // The pattern match means nothing is shown if the repository returns null or a window
            // of another type.
            if (iocRepository.GetScanCertificateDialog(scanRequest, deviceOrComponent) is ScanCertificateView dlg)
            {
                this.scanCertificateWindow = dlg;
                ShowDialog(scanCertificateWindow);
                scanCertificateWindow = null;
            }
        }

        /// <summary>
        /// When uid is given, the update item whose device id equals uid is preselected. If
        /// packageId resolves to a package with a known firmware version, and the selected device's
        /// version is unknown or greater than the package's, that package becomes the selected
        /// catalog item and the item is marked for update. For example, package 1.2 with device 1.5
        /// is marked, while package 2.0 with device 1.5 is not.
        /// </summary>
        public void ShowFirmwareUpdate(string uid = null, string packageId = null)
        {
            showFirmwareUpdateWindow = iocRepository.GetFirmwareUpdate();

            if (uid != null)
            {
                if (showFirmwareUpdateWindow.DataContext is IFirmwareUpdateListViewModel firmwareUpdateListViewModel)
                {
                    var selectedUpdate = firmwareUpdateListViewModel?.UpdateItems?.FirstOrDefault(u => u?.Model?.DeviceId == uid);
                    firmwareUpdateListViewModel.SelectedItem = selectedUpdate;
                    if (firmwareUpdateListViewModel.SelectedItem != null)
                    {
                        var package = packageCollection[packageId];
                        if (package?.FirmwareVersion != null)
                        {
                            if (firmwareUpdateListViewModel.SelectedItem.Model?.FirmwareVersion == null
                                || package.FirmwareVersion < firmwareUpdateListViewModel.SelectedItem.Model.FirmwareVersion)
                            {
                                firmwareUpdateListViewModel.SelectedItem.SelectedCatalogItem = packageCollection[packageId];
                                firmwareUpdateListViewModel.SelectedItem.IsMarkedForUpdate = true;
                            }
                        }
                    }
                }
            }

            // The visibility flag is raised before the modal loop and reset by CloseFirmwareUpdate
            // once ShowDialog returns.
            asyncResultNotifier.FirmwareUpdateVisible = true;
            ShowDialog(showFirmwareUpdateWindow);
            CloseFirmwareUpdate();
        }

        /// <summary>
        /// Does not close the window; it only clears the visibility flag and the reference. The
        /// null check means a second call leaves the flag untouched.
        /// </summary>
        public void CloseFirmwareUpdate()
        {
            if (showFirmwareUpdateWindow != null)
            {
                asyncResultNotifier.FirmwareUpdateVisible = false;
                showFirmwareUpdateWindow = null;
            }
        }

        public void ShowLogFiles()
        {
            // The cast throws InvalidCastException if the repository returns a different window
            // type.
            logfiles = (LogfilesDialog) iocRepository.GetLogfilesDialog();
            ShowDialog(logfiles);
        }

        public void ShowExtendedHistory()
        {
            var window = componentContext.Resolve<ExtendedHistory>();
            ShowDialog(window);
        }

        public void ShowCreateNewProject(ProjectType projectType)
        {
            createNewProjectWindow = (CreateNewProject) iocRepository.GetCreateNewProjectWindow();
            ((IViewModelIncarnator<CreateNewProjectViewModel>) createNewProjectWindow.DataContext).ViewModel.ProjectType = projectType;
            ShowDialog(createNewProjectWindow);
            createNewProjectWindow = null;
        }

        public void ShowSelectProjectType()
        {
            selectProjectTypeWindow = (SelectProjectType) iocRepository.GetSelectProjectTypeWindow();
            ShowDialog(selectProjectTypeWindow);
            selectProjectTypeWindow = null;
        }

        public void CloseSettings()
        {
            if (settingsWindow != null)
            {
                settingsWindow.Close();
                settingsWindow = null;
            }
        }

        /// <summary>
        /// Closes and forgets the building wizard window if one is referenced; otherwise does
        /// nothing.
        /// </summary>
        public void CloseBuildingWizard()
        {
            if (buildingWizardDialog != null)
            {
                buildingWizardDialog.Close();
                buildingWizardDialog = null;
            }
        }

        public void ShowDefaultCancelDialog(object content, string headerText)
        {
            // Message and header are set on the dialog's view model before it is shown modally.
            defaultCancelDialog = (DefaultCancelDialog) iocRepository.GetDefaultCancelDialog();
            ((IDefaultCancelDialogViewModel) defaultCancelDialog.DataContext).Message = content;
            ((IDefaultCancelDialogViewModel) defaultCancelDialog.DataContext).HeaderText = headerText;
            ShowDialog(defaultCancelDialog);
            defaultCancelDialog = null;
        }

        /// <summary>
        /// Resolves an IDialogBase by name with the given Autofac parameters. ShowDialogAsync is
        /// started without awaiting, so this returns immediately.
        /// </summary>
        public void ShowDialog(string dialogName, params Autofac.Core.Parameter[] parameters)
        {
            componentContext.ResolveNamed<IDialogBase>(dialogName, parameters).ShowDialogAsync();
        }

        public void CloseDefaultCancelDialog()
        {
            if (defaultCancelDialog != null)
            {
                defaultCancelDialog.Close();
                defaultCancelDialog = null;
            }
        }

        /// <summary>
        /// Returns true unless the work-in-progress dialog returned an explicit true; see
        /// ShowWorkInProgressDialog.
        /// </summary>
        public bool ShowWorkInProgressDialogForCloseProject()
        {
            return ShowWorkInProgressDialog(WorkInProgressCommandRequestEnum.CloseProject);
        }

        public bool ShowWorkInProgressDialogForCloseObvobex()
        {
            return ShowWorkInProgressDialog(WorkInProgressCommandRequestEnum.CloseObvobex);
        }

        public void ShowAvailableUpdates()
        {
            // The cursor object is disposed when the popup insertion finishes, limiting its effect
            // to that insertion.
            using (MouseCursor.Create())
            {
                viewInjector.Value.InsertIntoPopUpRegionUpdate(iocRepository.GetShowAvailableUpdatesControl());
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

        public void CloseSelectProjectTypeWindow()
        {
            if (selectProjectTypeWindow != null)
            {
                selectProjectTypeWindow.Close();
                selectProjectTypeWindow = null;
            }
        }

        public void ShowUndoHistory()
        {
            using (MouseCursor.Create())
            {
                viewInjector.Value.InsertIntoPopUpRegionUndo(iocRepository.GetUndoPopUpControl());
            }
        }

        /// <summary>
        /// Marshalled to the dispatcher so it can be called from any thread. It inserts the popup,
        /// marks it open, and keeps the shell disabled while enforcement is active.
        /// </summary>
        public void OpenCommissioningPopup()
        {
            Dispatch.Action(() => {
                using (MouseCursor.Create())
                {
                    viewInjector.Value.InsertIntoPopUpRegionCommissioning(iocRepository.GetCommissioningPopup());
                    IsCommissioningWindowOpen = true;
                    EnableMainWindow(!commissioningEnforcement.Active);
                }
            });
        }

        /// <summary>
        /// Unlike OpenCommissioningPopup, this does not insert the popup again. It only restores
        /// the open flag and the shell state, which is what the nested lock's Dispose needs.
        /// </summary>
        public void ReOpenCommissioningPopup()
        {
            Dispatch.Action(() => {
                IsCommissioningWindowOpen = true;
                EnableMainWindow(!commissioningEnforcement.Active);
            });
        }

        public void OpenAvailableUpdates()
        {
            // Resolved through the service locator at call time, and the command is executed with
            // a null parameter on the dispatcher.
            Dispatch.Action(() => ServiceLocator.Current.GetInstance<IReleasedUpdatesViewModel>().ShowReleasedUpdatesCommand.Execute(null));
        }

        public async Task ShowImportProject()
        {
            // Both properties are reset because the lazily created dialog instance keeps its
            // values between imports.
            openFileDialog.Value.Filter = ImportableObvobexProjectsFilter;
            openFileDialog.Value.FileName = string.Empty;

            var isFileDialogResultOk = openFileDialog.Value.ShowDialog();
            if (isFileDialogResultOk == true)
            {
                // The choice is made by file name suffix. EndsWith here is case-sensitive, so a
                // suffix differing only in case falls through to the generic project import.
                if (openFileDialog.Value.FileName.EndsWith(Resources.TerminalExtension))
                {
                    await terminalProjectImportOperation().Execute(openFileDialog.Value.FileName).ConfigureAwait(true);
                }
                else if (openFileDialog.Value.FileName.EndsWith(Resources.ObvobexProjectTemplateExtension))
                {
                    await templateProjectImportOperation().Execute(openFileDialog.Value.FileName).ConfigureAwait(true);
                }
                else 
                {
                    // The stream stays open until the awaited import completes and is disposed
                    // afterwards. ConfigureAwait(true) resumes on the captured UI context.
                    using (var fs = new FileStream(openFileDialog.Value.FileName, FileMode.Open, FileAccess.Read))
                    {
                        await projectImportOperation().Execute(fs, null, false, null).ConfigureAwait(true);
                    }
                }
            }
        }

        public void ShowMessageService()
        {
            using (MouseCursor.Create())
            {
                viewInjector.Value.InsertIntoPopUpRegionMessageService(iocRepository.GetMessageServicePopUpControl());
            }
        }

        public void ShowAboutBox()
        {
            var aboutBox = (AboutBox) iocRepository.GetAboutBoxWindow();
            ShowDialog(aboutBox);
        }

        public void ShowTestControls()
        {
            var testControls = (TestControls) iocRepository.GetTestControlsWindow();
            ShowDialog(testControls);
        }

        public void ShowFeatureToggle()
        {
            // The cast throws InvalidCastException on another type. The field is cleared after the
            // modal dialog returns so CloseFeatureToggle becomes a no-op.
            featureToggleList = (FeatureToggleList) iocRepository.GetFeatureTogglesWindow();
            ShowDialog(featureToggleList);
            featureToggleList = null;
        }

        public void ShowEditConfigurationTimeEstimate()
        {
            var window = iocRepository.GetEditConfigurationEstimationSettingsWindow();
            ShowDialog(window);
        }

        public void CloseFeatureToggle()
        {
            if (featureToggleList != null)
            {
                // An InvalidOperationException from Close is ignored, and the reference is still
                // cleared below.
                try
                {
                    featureToggleList.Close();
                }
                catch (InvalidOperationException)
                {
                }

                featureToggleList = null;
            }
        }

        public void ShowLanguageRestartDialog()
        {
            Window languageRestartDialog = iocRepository.GetShowLanguageRestartDialog();
            ShowDialog(languageRestartDialog);
        }

        public void ShowGenericRestartDialog(string title, string header, string content, string footer = null)
        {
            Window genericRestartDialog = iocRepository.GetShowGenericRestartDialog(title, header, content, footer);
            ShowDialog(genericRestartDialog);
        }

        /// <summary>
        /// Each firmware dialog method resolves the dialog registered as "FirmwareIssueDialog". It
        /// shows nothing if that object is not an IFirmwareIssueDialogViewModel, and sets the
        /// context before the unawaited ShowDialogAsync.
        /// </summary>
        public void ShowFirmwareMissingDialog(string deviceVersion)
        {
            if (componentContext.ResolveNamed<IDialogBase>("FirmwareIssueDialog") is IFirmwareIssueDialogViewModel dialog)
            {
                dialog.SetFirmwareMissingContext(deviceVersion);
                dialog.ShowDialogAsync();
            }
        }

        public void ShowFirmwareMismatchDialog(string macAddress, string deviceVersion, string templateVersion)
        {
            if (componentContext.ResolveNamed<IDialogBase>("FirmwareIssueDialog") is IFirmwareIssueDialogViewModel dialog)
            {
                dialog.SetFirmwareOutdatedContext(macAddress, deviceVersion, templateVersion);
                dialog.ShowDialogAsync();
            }
        }

        public void ShowFirmwareMismatchDialog(string templateName, string templateVersion)
        {
            if (componentContext.ResolveNamed<IDialogBase>("FirmwareIssueDialog") is IFirmwareIssueDialogViewModel dialog)
            {
                dialog.SetFirmwareOutdatedContext(templateName, templateVersion);
                dialog.ShowDialogAsync();
            }
        }

        public void ShowFirmwareNotSupportedDialog(string templateName, string templateVersion)
        {
            if (componentContext.ResolveNamed<IDialogBase>("FirmwareIssueDialog") is IFirmwareIssueDialogViewModel dialog)
            {
                dialog.SetFirmwareNotSupportedContext(templateName, templateVersion);
                dialog.ShowDialogAsync();
            }
        }

        public void ShowConfigurationNotSupportedDialog(string templateName, string templateVersion, string minObvobexVersion)
        {
            if (componentContext.ResolveNamed<IDialogBase>("FirmwareIssueDialog") is IFirmwareIssueDialogViewModel dialog)
            {
                dialog.SetApplicationOutdatedContext(templateName, templateVersion, minObvobexVersion);
                dialog.ShowDialogAsync();
            }
        }

        public void ShowBigDatapointView()
        {
            var datapointView = componentContext.Resolve<DataPointContainerWindow>();
            // All returns true for an empty breadcrumb list. The window is shown only when no
            // breadcrumb already points at the data point container view. It is resolved even when
            // it ends up not being shown.
            var firstNavigationEntry = navigationHistory.BreadcrumbItems.All(b => b.Entry.NavigationUri.OriginalString != ViewNames.DataPointContainerView);

            if (firstNavigationEntry)
            {
                ShowDialog(datapointView);
            }
        }

        public void ShowComponentConnectionView()
        {
            var connectionView = componentContext.Resolve<ConnectionContainerWindow>();
            // Same rule as the data point view: shown only when no breadcrumb already refers to
            // the connection container window.
            var firstNavigationEntry = navigationHistory.BreadcrumbItems.All(b => b.Entry.NavigationUri.OriginalString != ViewNames.ConnectionContainerWindow);

            if (firstNavigationEntry)
            {
                ShowDialog(connectionView);
            }
        }

        public void ShowSlotParameterWindow()
        {
            var slotView = componentContext.Resolve<SlotParameterConfiguration>();
            ShowDialog(slotView);
        }

        public void ShowFirmwareAvailableUpdatesWindow()
        {
            var availableUpdatesWindow = componentContext.Resolve<FirmwareAvailableUpdatesWindow>();
            ShowDialog(availableUpdatesWindow);
        }

        public void ShowQuickNavigation()
        {
            // Unlike the other popup insertions, this one is not wrapped in a cursor scope.
            viewInjector.Value.InsertIntoPopUpRegionQuickNavigation(iocRepository.GetQuickNavigationPopUpControl());
        }

        /// <summary>
        /// Runs action(false) under a wait cursor. If hasError reports a failure, it shows a
        /// message dialog whose title and content are derived from that result. Cancel just closes
        /// the dialog; Ignore closes it and runs action(true) under a wait cursor. The result of
        /// that second run is not checked, and the method completes when the dialog task completes.
        /// </summary>
        public async Task ExecuteWithIgnoreErrorDialog<T>(Func<bool, Task<T>> action, Func<T, string> title, Predicate<T> hasError,
            Func<T, string> getContent)
        {
            IDialogBase dialog;
            T result;
            // A null cursor factory yields null here, which the using statement accepts, so the
            // action still runs.
            using (this.mouseCursorFactory?.Create(Cursors.Wait))
            {
                result = await action(false);
            }
            if (hasError(result))
            {
                dialog = this.messageDialogCreator();
                dialog.Title = title(result);
                dialog.Content = getContent(result);
                dialog.Commands.Add(new MessageDialogCommand(dialog.Close, Resources.Cancel, true));
                // The dialog is closed before the retry starts, so action(true) never runs behind
                // the open error dialog.
                dialog.Commands.Add(new MessageDialogCommand(async command => {
                    dialog.Close(command);
                    using (this.mouseCursorFactory?.Create(Cursors.Wait)) await action(true);
                }, Resources.Ignore, false));
                await dialog.ShowDialogAsync();
            }
        }

        private bool ShowWorkInProgressDialog(WorkInProgressCommandRequestEnum requestedOperation)
        {
            var result = ShowDialog(iocRepository.GetWorkInProgressDialog(requestedOperation));
            // GetValueOrDefault maps null (no shell found, or no dialog result) to false. So null
            // or false gives true, and only true gives false.
            return !result.GetValueOrDefault();
        }

        private bool IsUserNameSet()
        {
            // A name made only of whitespace counts as unset. A null UserName would throw at Trim.
            if (string.IsNullOrEmpty(settingsModel.UserName.Trim().Replace("\r\n", string.Empty)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Does nothing when the shell is missing or already in the requested state. Activate is
        /// called only on re-enabling, so focus returns to the shell after a dialog.
        /// </summary>
        private void EnableMainWindow(bool value)
        {
            var mainWindow = this.application.GetWindow<Shell>();
            if (mainWindow != null)
            {
                if (mainWindow.IsEnabled != value)
                {
                    mainWindow.IsEnabled = value;
                    if (mainWindow.IsEnabled)
                    {
                        mainWindow.Activate();
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the dispatcher via the observer registered in the constructor. It notifies
        /// bindings of the changed stays-open value and enables the shell only when enforcement has
        /// become inactive.
        /// </summary>
        private void OnForceCommissioningStaysOpen(ICommissioningEnforcement enforcement)
        {
            RaisePropertyChanged(nameof(CommissioningWindowStaysOpen));
            this.EnableMainWindow(!enforcement.Active);
        }

        private bool ShowVersionInformation()
        {
            return false;
        }

        /// <summary>
        /// Created through the lock factory for each ShowDialog call. While a dialog is shown, the
        /// commissioning popup is hidden by clearing the open flag. Dispose reopens it only if it
        /// was open when the lock was created. For example, open then dialog then closed gives a
        /// reopened popup, while closed then dialog stays closed.
        /// </summary>
        internal class ObvobexMainWindowLock : IObvobexMainWindowLock
        {
            private readonly ICommissioningPopUpState commissioningViewState;

            private readonly bool commissioningPopupWasOpen;

            public ObvobexMainWindowLock(ICommissioningPopUpState commissioningViewState)
            {
                this.commissioningViewState = commissioningViewState;
                // The previous state must be captured before the flag is cleared below, otherwise
                // Dispose would never reopen the popup.
                this.commissioningPopupWasOpen = commissioningViewState.IsCommissioningWindowOpen;

                commissioningViewState.IsCommissioningWindowOpen = false;
            }

            public void Dispose()
            {
                // ReOpenCommissioningPopup restores the flag and the shell state through the
                // dispatcher without inserting the popup again.
                if (commissioningPopupWasOpen)
                {
                    commissioningViewState.ReOpenCommissioningPopup();
                }
            }
        }
    }
}
