namespace Selsatia.Sollemex.Universal.Interfaces
{
    using System.Collections.Generic;

    using Selsatia.Sollemex.Core.Contracts.WorkInProgress;


    /// <summary>
    /// Interface to communicates with the shell/container.
    /// </summary>
    public interface IViewController
    {
        /// <summary>
        /// Shows the start screen.
        /// </summary>
        void ShowStartScreen();

        /// <summary>
        /// Shows the about box.
        /// </summary>
        void ShowAboutBox();

        /// <summary>
        /// Shows the test controls.
        /// </summary>
        void ShowTestControls();

        /// <summary>
        /// Shows the restart dialog; it has no matching close method here.
        /// </summary>
        void ShowRestartDialog();

        /// <summary>
        /// Shows the undo history; it has no matching close method here.
        /// </summary>
        void ShowUndoHistory();

        /// <summary>
        /// Displays the MessageService.
        /// </summary>
        void ShowMessageService();

        /// <summary>
        /// Pairs with ShowCreateNewProject.
        /// </summary>
        void CloseCreateNewProjectWindow();

        /// <summary>
        /// Shows the create new project window; CloseCreateNewProjectWindow closes it again.
        /// </summary>
        void ShowCreateNewProject();

        /// <summary>
        /// Shows the room wizard.
        /// </summary>
        void ShowBuildingWizard();

        /// <summary>
        /// Pairs with ShowBuildingWizard.
        /// </summary>
        void CloseBuildingWizard();

        /// <summary>
        /// Closes "New Line" Dialog.
        /// </summary>
        void CloseDeviceStructureDialog();

        /// <summary>
        /// Displays "New Line" Dialog.
        /// </summary>
        void ShowDeviceStructureDialog();

        /// <summary>
        /// Show Settings Dialog
        /// </summary>
        void ShowSettings();

        /// <summary>
        /// Show the export Dialog
        /// </summary>
        void ShowExportProject();


        /// <summary>
        /// Shows the firmware update; CloseFirmwareUpdate closes it again.
        /// </summary>
        void ShowFirmwareUpdate();

        /// <summary>
        /// Pairs with ShowFirmwareUpdate.
        /// </summary>
        void CloseFirmwareUpdate();

        /// <summary>
        /// Show Log Files Dialog
        /// </summary>
        void ShowLogFiles();

        /// <summary>
        /// Closes "Settings" Dialog.
        /// </summary>
        void CloseSettings();

        /// <summary>
        /// Shows the "device not Supported" Dialog
        /// </summary>
        void ShowDeviceNotSupportedDialog();

        /// <summary>
        /// Closes the "device not Supported" Dialog
        /// </summary>
        void CloseDeviceNotSupportedDialog();

        /// <summary>
        /// Shows the default cancel dialog.
        /// </summary>
        /// <param name="content">The content message.</param>
        /// <param name="headerText">The header.</param>
        void ShowDefaultCancelDialog(object content, string headerText);

        /// <summary>
        /// Closes the default cancel dialog.
        /// </summary>
        void CloseDefaultCancelDialog();

        /// <summary>
        /// Shows the work in progress dialog. 
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="onlyProjectDependency">Whether only project dependent items are regarded.</param>
        /// <returns>True if the dialog is confirm.</returns>
        bool ShowWorkInProgressDialog(IEnumerable<IWorkInProgressPlugin> items, bool onlyProjectDependency);

        /// <summary>
        /// Closes the work in progress.
        /// </summary>
        void CloseWorkInProgressDialog();

        /// <summary>
        /// Shows a dialog by name.
        /// </summary>
        /// <param name="dialogName">The name of the dialog.</param>
        /// <param name="parameters">The parameters passed to the dialog.</param>
        void ShowDialog(string dialogName, params Autofac.Core.Parameter[] parameters);
    }
}
