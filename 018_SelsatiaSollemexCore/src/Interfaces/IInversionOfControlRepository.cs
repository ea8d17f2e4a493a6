namespace Selsatia.Sollemex.Core.Interfaces
{
    using System.Windows;
    using System.Windows.Controls;
    using Universal.Collections;
    using ViewModel;
    using Universal.Interfaces.Helper;

    /// <summary>
    /// Repository to resolve components from inversion-of-control container
    /// </summary>
    public interface IInversionOfControlRepository
    {
        /// <summary>
        /// Gets UndoRedo button Control
        /// </summary>
        /// <param name="undoRedoButtonViewModel">The ViewModel.</param>
        /// <returns>Undo redo button control.</returns>
        object GetUndoRedoButtonControl(IUndoRedoButtonViewModel undoRedoButtonViewModel);

        /// <summary>
        /// Gets the control that shows the last changes; unlike the other getters it takes no view
        /// model.
        /// </summary>
        UserControl GetLastChangedControl();

        /// <summary>
        /// Gets the create project window
        /// </summary>
        /// <returns>The dialog window</returns>
        Window GetCreateNewProjectWindow();

        /// <summary>
        /// Returns the ChangeLogControl.
        /// </summary>
        /// <param name="viewModel">Underlying ViewModel.</param>
        /// <returns>UserControl of the ChangeLog</returns>
        UserControl GetChangeLogControl(IChangeLogViewModel viewModel);

        /// <summary>
        /// Gets the undo redo list view.
        /// </summary>
        /// <param name="viewModel">The underlying view model.</param>
        /// <returns>The undo redo list view</returns>
        UserControl GetUndoPopUpControl(IUndoRedoListViewModel viewModel);

        /// <summary>
        /// Gets the message display view.
        /// </summary>
        /// <returns>The message display view</returns>
        UserControl GetMessageServicePopUpControl();

        /// <summary>
        /// Gets the dialog window that asks for a user name.
        /// </summary>
        Window GetAskUserNameDialog();

        /// <summary>
        /// Gets the user list control bound to the given list view model.
        /// </summary>
        UserControl GetUserListControl(IUserListViewModel viewModel);

        /// <summary>
        /// Same user list control as above, but built without a parent view model.
        /// </summary>
        UserControl GetUserListControlWithoutParent();

        /// <summary>
        /// Gets the user detail control bound to the given details view model.
        /// </summary>
        UserControl GetUserDetailControl(IUserDetailsViewModel viewModel);

        /// <summary>
        /// Gets the group detail control bound to the given group details view model.
        /// </summary>
        UserControl GetUserGroupDetailsControl(IGroupDetailsViewModel viewModel);

        /// <summary>
        /// Gets the about box window.
        /// </summary>
        Window GetAboutboxWindow();

        /// <summary>
        /// Gets the dialog that asks for a restart.
        /// </summary>
        Window GetShowRestartDialog();

        /// <summary>
        /// Gets the test controls window.
        /// </summary>
        /// <returns></returns>
        Window GetTestControlsWindow();

        /// <summary>
        /// Gets an instance of type <see cref="IAutoSelectionAttacher"/>.
        /// </summary>
        /// <param name="selectedItemsProvider">Provides the selection information</param>
        /// <param name="observedCollection">The observed collection</param>
        /// <param name="sourceCollection">The source collection</param>
        /// <param name="consumer">The consumer itself</param>
        /// <param name="getObservedChildCollection">Gets the notification source of an actually selected item</param>
        /// <returns></returns>
        IAutoSelectionAttacher GetAutoSelectionAttacher<T>(ISelectedItemsProvider<T> selectedItemsProvider,
            System.Collections.Specialized.INotifyCollectionChanged observedCollection,
            System.Collections.Generic.IEnumerable<T> sourceCollection, IAutoSelectConsumer consumer,
            System.Func<T, System.Collections.Specialized.INotifyCollectionChanged> getObservedChildCollection);

        /// <summary>
        /// Despite the ViewModel in its name, this returns the settings window.
        /// </summary>
        Window GetSettingsViewModel();

        /// <summary>
        /// Gets the building wizard dialog.
        /// </summary>
        Window GetBuildingWizardDialog();

        /// <summary>
        /// Gets the device structure dialog.
        /// </summary>
        Window GetDeviceStructureDialog();

        /// <summary>
        /// Gets the export project window.
        /// </summary>
        Window GetExportProjectWindow();

        /// <summary>
        /// Gets the firmware choice window for one update item.
        /// </summary>
        Window GetChooseFirmware(IFirmwareUpdateItemViewModel firmwareUpdateItemViewModel);

        /// <summary>
        /// Gets the firmware update window.
        /// </summary>
        Window GetFirmwareUpdate();

        /// <summary>
        /// Gets the log files dialog.
        /// </summary>
        Window GetLogfilesDialog();

        /// <summary>
        /// Gets the dialog shown for a device that is not supported.
        /// </summary>
        Window GetDeviceNotSupportedDialog();

        /// <summary>
        /// Gets the default cancel dialog.
        /// </summary>
        Window GetDefaultCancelDialog();

        /// <summary>
        /// Gets the close dialog.
        /// </summary>
        Window GetCloseDialog();
    }
}
