/*
 * Hands out the application's windows, user controls and a selection helper by resolving them from
 * the Autofac component context given at construction. Callers such as ViewController ask for a
 * view by method, get it typed as Window, UserControl or object, and then show or inject it
 * themselves. Where a view needs runtime data, the method passes it as a TypedParameter so Autofac
 * fills the constructor argument of that type. The firmware chooser chains two resolves, and the
 * user name dialog is built with new instead of the container.
 */
namespace Selsatia.Sollemex
{
    using Autofac;
    using global::Sollemex.LegacyModule.Building.View;
    using global::Sollemex.LegacyModule.ChangeLog.View;
    using global::Sollemex.LegacyModule.Common.View;
    using global::Sollemex.LegacyModule.Contracts.Building;
    using global::Sollemex.LegacyModule.Project.View;
    using global::Sollemex.LegacyModule.User.View;
    using global::Sollemex.LegacyModule.User.ViewModel;
    using Sollemex.Core.Interfaces;
    using Sollemex.Core.Interfaces.ViewModel;
    using Sollemex.Modules.SelsatiaDevice.View;
    using System.Collections.Specialized;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Class InternalIoCRepository.
    /// </summary>
    internal class InternalIoCRepository : IInversionOfControlRepository
    {
        /// <summary>
        /// The context
        /// </summary>
        private readonly IComponentContext context;

        /// <summary>
        /// Initializes a new instance of the <see cref="InternalIoCRepository"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public InternalIoCRepository(IComponentContext context)
        {
            // Every getter resolves from this context, so each view type named below must be
            // registered in it; otherwise Autofac throws when that getter is called.
            this.context = context;
        }

        /// <summary>
        /// Gets the settings view model.
        /// </summary>
        /// <returns>Window.</returns>
        public Window GetSettingsViewModel()
        {
            // Despite the method name, this resolves the Settings window itself, and
            // ViewController casts the result back to Settings.
            return this.context.Resolve<Settings>();
        }

        /// <summary>
        /// Gets the build dialog.
        /// </summary>
        /// <returns>Window.</returns>
        public Window GetBuildingWizardDialog()
        {
            // Whether each call returns a fresh window or a shared one depends on how the type is
            // registered, not on this class.
            return this.context.Resolve<BuildingWizardDialog>();
        }

        /// <summary>
        /// Gets the show device structure dialog.
        /// </summary>
        /// <returns>Window.</returns>
        public Window GetDeviceStructureDialog()
        {
            return this.context.Resolve<DeviceStructureDialog>();
        }

        /// <summary>
        /// Gets the export dialog.
        /// </summary>
        /// <returns>Window.</returns>
        public Window GetExportProjectWindow()
        {
            return this.context.Resolve<ExportProjectDialog>();
        }

        /// <summary>
        /// Gets the selection window.
        /// </summary>
        /// <param name="firmwareUpdateItemViewModel">The firmware update item view model.</param>
        /// <returns>Window.</returns>
        public Window GetChooseFirmware(Core.Interfaces.ViewModel.IFirmwareUpdateItemViewModel firmwareUpdateItemViewModel)
        {
          // The chooser view model is resolved first, with the firmware item handed in as the
          // constructor argument typed IFirmwareUpdateItemViewModel.
          Modules.SelsatiaDevice.FirmwareUpdate.Interfaces.IChooseFirmwareViewModel vm =
            this.context.Resolve<Modules.SelsatiaDevice.FirmwareUpdate.Interfaces.IChooseFirmwareViewModel>(
              new TypedParameter(typeof(Core.Interfaces.ViewModel.IFirmwareUpdateItemViewModel), firmwareUpdateItemViewModel));

          // The dialog is resolved second so the view model built above can be passed to it, tying
          // the dialog and its view model to the same firmware item.
          return this.context.Resolve<Modules.SelsatiaDevice.FirmwareUpdate.View.ChooseFirmwareDialog>(
            new TypedParameter(typeof(Modules.SelsatiaDevice.FirmwareUpdate.Interfaces.IChooseFirmwareViewModel), vm));
        }

        /// <summary>
        /// Gets the firmware update.
        /// </summary>
        /// <returns>Window.</returns>
        public Window GetFirmwareUpdate()
        {
            return this.context.Resolve<Modules.SelsatiaDevice.FirmwareUpdate.View.FirmwareUpdateView>();
        }

        /// <summary>
        /// Gets the logfiles dialog.
        /// </summary>
        /// <returns>Window.</returns>
        public Window GetLogfilesDialog()
        {
            return this.context.Resolve<LogfilesDialog>();
        }

        /// <summary>
        /// Gets the device not supported dialog.
        /// </summary>
        /// <returns>Window.</returns>
        public Window GetDeviceNotSupportedDialog()
        {
            return this.context.Resolve<DeviceNotSupportedDialog>();
        }

        /// <summary>
        /// Gets the undo redo button control.
        /// </summary>
        /// <param name="undoRedoButtonViewModel">The undo redo button view model.</param>
        /// <returns>The UndoRedo Button</returns>
        public object GetUndoRedoButtonControl(Core.Interfaces.ViewModel.IUndoRedoButtonViewModel undoRedoButtonViewModel)
        {
            // Returned as object rather than Window or UserControl, so callers cast it themselves;
            // the view model the caller supplies reaches the control's constructor.
            return this.context.Resolve<Sollemex.View.UndoRedoButtonControl>(new TypedParameter(typeof(Core.Interfaces.ViewModel.IUndoRedoButtonViewModel), undoRedoButtonViewModel));
        }

        /// <summary>
        /// Resolve the LastProjectChanged
        /// </summary>
        /// <returns> LastProjectChanged Control</returns>
        public UserControl GetLastChangedControl()
        {
            return this.context.Resolve<LastProjectChanged>();
        }

        /// <summary>
        /// Gets the create new project window.
        /// </summary>
        /// <returns>Window.</returns>
        public Window GetCreateNewProjectWindow()
        {
            return this.context.Resolve<CreateNewProject>();
        }

        /// <summary>
        /// Gets the current project changelog.
        /// </summary>
        /// <returns>UserControl.</returns>
        public UserControl GetChangeLogControl(IChangeLogViewModel viewModel)
        {
            // The caller owns the change log view model; the view only receives it through the
            // typed parameter.
            return this.context.Resolve<ChangeLogView>(new TypedParameter(typeof(IChangeLogViewModel), viewModel));
        }

        /// <summary>
        /// The GetUndoPopUpControl.
        /// </summary>
        /// <returns>
        ///  UserControl.
        /// </returns>
        public UserControl GetUndoPopUpControl(Sollemex.Core.Interfaces.ViewModel.IUndoRedoListViewModel viewModel)
        {
            // ViewController.ShowUndoHistory builds the list view model from its factory, passes
            // it here and injects the returned control into the undo pop-up region.
            return this.context.Resolve<Sollemex.View.UndoRedoStackList>(
                new TypedParameter(
                    typeof(Sollemex.ViewModel.UndoRedoListViewModel),
                    viewModel));
        }

        /// <summary>
        /// The GetMessageServicePopUpControl.
        /// </summary>
        /// <returns>
        ///  UserControll.
        /// </returns>
        public UserControl GetMessageServicePopUpControl()
        {
            // ViewController.ShowMessageService injects the returned control into the message
            // service pop-up region.
            return this.context.Resolve<View.MessageServiceListView>();
        }

        public Window GetAskUserNameDialog()
        {
            // Built with new rather than resolved, so the container supplies nothing to it; it is
            // owned by the application's main window and kept out of the taskbar.
            var view = new Sollemex.View.InitValues { Owner = Application.Current.MainWindow, ShowInTaskbar = false };
            return view;
        }

        public UserControl GetUserListControl(IUserListViewModel viewModel)
        {
            // Shares its view type with GetUserListControlWithoutParent; the two differ only in
            // the constructor argument supplied.
            return this.context.Resolve<UserListView>(new TypedParameter(typeof(UserListViewModel), viewModel));
        }

        public UserControl GetUserListControlWithoutParent()
        {
            // Instead of a view model, supplies true to the view's bool constructor parameter.
            return this.context.Resolve<UserListView>(
                new TypedParameter(typeof(bool), true));
        }

        public UserControl GetUserDetailControl(Core.Interfaces.ViewModel.IUserDetailsViewModel viewModel)
        {
            return this.context.Resolve<UserDetailsView>(new TypedParameter(typeof(UserDetailsViewModel), viewModel));
        }

        public UserControl GetUserGroupDetailsControl(IGroupDetailsViewModel viewModel)
        {
            return this.context.Resolve<GroupDetailsView>(new TypedParameter(typeof(GroupDetailsViewModel), viewModel));
        }

        public Window GetAboutboxWindow()
        {
            return this.context.Resolve<AboutBox>();
        }

        public Window GetShowRestartDialog()
        {
            return this.context.Resolve<RestartDialog>();
        }

        public Window GetTestControlsWindow()
        {
            return this.context.Resolve<TestControls>();
        }

        /// <summary>
        /// T fixes the closed generic types of three of the five parameters, so the registered
        /// attacher's constructor must accept exactly these types for Autofac to match them.
        /// </summary>
        public Sollemex.Universal.Interfaces.Helper.IAutoSelectionAttacher GetAutoSelectionAttacher<T>(ISelectedItemsProvider<T> selectedItemsProvider,
            INotifyCollectionChanged observedCollection,
            System.Collections.Generic.IEnumerable<T> sourceCollection,
            IAutoSelectConsumer consumer,
            System.Func<T, INotifyCollectionChanged> getObservedChildCollection)
        {
            return this.context.Resolve<Sollemex.Universal.Interfaces.Helper.IAutoSelectionAttacher>(
            new TypedParameter(typeof(ISelectedItemsProvider<T>), selectedItemsProvider),
            new TypedParameter(typeof(INotifyCollectionChanged), observedCollection),
            new TypedParameter(typeof(System.Collections.Generic.IEnumerable<T>), sourceCollection),
            new TypedParameter(typeof(IAutoSelectConsumer), consumer),
            new TypedParameter(typeof(System.Func<T, INotifyCollectionChanged>), getObservedChildCollection));
        }

        public Window GetDefaultCancelDialog()
        {
            // ViewController.ShowDefaultCancelDialog casts the returned dialog's DataContext to
            // IDefaultCancelDialogViewModel, so the resolved dialog must already carry that view
            // model.
            return this.context.Resolve<Selsatia.Sollemex.Modules.SelsatiaDevice.View.DefaultCancelDialog>();
        }

        public Window GetCloseDialog()
        {
            // ViewController casts this dialog's DataContext to ICloseDialogViewModel both before
            // showing it and after it closes.
            return this.context.Resolve<Core.Dialogs.CloseDialog>();
        }
    }
}
