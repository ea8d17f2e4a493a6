/*
 * Turns requests for views and helpers into Autofac resolutions. Nearly every method asks the
 * injected component context for a concrete window, user control or helper and returns it, often
 * typed only as Window or UserControl. Where a caller supplies data, the method forwards it as a
 * constructor parameter, either by type through TypedParameter or by name through NamedParameter.
 * The context is the only shared state, so the methods may be called in any order. ViewController
 * casts several results back to their concrete types, so the resolved types must stay the same.
 */
namespace Selsatia.Sollemex
{
    using Autofac;
    using Sollemex.Core.Contracts.Device;
    using Sollemex.Core.Ui.Buildings;
    using Sollemex.Core.Ui.Common;
    using Sollemex.Core.Ui.Interfaces;
    using Sollemex.Core.Ui.Interfaces.ViewModel;
    using Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.View;
    using Sollemex.View;
    using Sollemex.ViewModel;
    using Sollemex.Universal.Interfaces.Helper;

    /// <summary>
    /// The internal ioc repository.
    /// </summary>
    internal class InternalIoCRepository : IInversionOfControlRepository
    {
        /// <summary>
        /// The variable for the ioc-container.
        /// </summary>
        private readonly IComponentContext context;

        /// <summary>
        /// Initializes a new instance of the <see cref="InternalIoCRepository"/> class.
        /// </summary>
        /// <param name="context">The injected IoC-container.</param>
        public InternalIoCRepository(IComponentContext context)
        {
            // All resolutions go through this context, so the registrations decide whether a call
            // returns a fresh or a shared instance, not this class.
            this.context = context;
        }

        public System.Windows.Window GetSettingsViewModel()
        {
            // Resolved as Settings but returned as Window; ViewController casts it back to
            // Settings, so changing the resolved type would break that cast.
            return context.Resolve<Settings>();
        }

        public System.Windows.Window GetBuildingWizardDialog()
        {
            return context.Resolve<BuildingWizardDialog>();
        }

        public System.Windows.Window GetChooseFirmware(IFirmwareUpdateItemViewModel firmwareUpdateItemViewModel)
        {
            return null;
        }

        public System.Windows.Window GetFirmwareUpdate()
        {
           return context.Resolve<FirmwareUpdateView>();
        }

        public System.Windows.Window GetLogfilesDialog()
        {
            return context.Resolve<LogfilesDialog>();
        }

        public object GetUndoRedoButtonControl(IUndoRedoButtonViewModel undoRedoButtonViewModel)
        {
            // TypedParameter hands the view model to the constructor parameter of
            // UndoRedoButtonControl that is declared as IUndoRedoButtonViewModel.
            return context.Resolve<UndoRedoButtonControl>(new TypedParameter(typeof(IUndoRedoButtonViewModel), undoRedoButtonViewModel));
        }

        public System.Windows.Controls.UserControl GetLastChangedControl()
        {
            return context.Resolve<Sollemex.Core.Ui.ChangeLog.LastProjectChanged>();
        }

        public System.Windows.Window GetCreateNewProjectWindow()
        {
            return context.Resolve<Sollemex.Core.Ui.Project.CreateNewProject>();
        }

        public System.Windows.Controls.UserControl GetChangeLogControl(Sollemex.Core.Contracts.ChangeLog.IChangeLogViewModel viewModel)
        {
            // The view model is matched by its contract type IChangeLogViewModel, so the view's
            // constructor must declare a parameter of exactly that type.
            return context.Resolve<Sollemex.Core.Ui.ChangeLog.ChangeLogView>(new TypedParameter(typeof(Sollemex.Core.Contracts.ChangeLog.IChangeLogViewModel), viewModel));
        }

        public System.Windows.Controls.UserControl GetUndoPopUpControl()
        {
            var vm = context.Resolve<IUndoRedoListViewModel>();
            return context.Resolve<UndoRedoStackList>(new TypedParameter(typeof(UndoRedoListViewModel), vm));
        }

        public System.Windows.Controls.UserControl GetCommissioningPopup()
        {
            return context.Resolve<CommissioningPopup>();
        }

        public System.Windows.Window GetProjectScopeDialog()
        {
            return context.Resolve<Sollemex.Core.Ui.ProjectScopeMain>();
        }

        public System.Windows.Controls.UserControl GetMessageServicePopUpControl()
        {
            return context.Resolve<MessageServiceListView>();
        }

        public System.Windows.Controls.UserControl GetShowAvailableUpdatesControl()
        {
            return context.Resolve<Sollemex.Core.Ui.GeneralUpdates.UpdateListView>();
        }

        public System.Windows.Window GetAboutboxWindow()
        {
            return context.Resolve<Sollemex.Core.Ui.AboutBox>();
        }

        public System.Windows.Window GetShowLanguageRestartDialog()
        {
            return context.Resolve<Sollemex.Core.Ui.Common.LanguageRestartDialog>();
        }

        public System.Windows.Window GetShowGenericRestartDialog(string title, string header, string content, string footer = null)
        {
            // NamedParameter matches constructor parameters by name, so the view model's
            // constructor must use exactly title, header, content and footer; footer is passed
            // even when it is null.
            var viewModel = context.Resolve<IGenericRestartDialogViewModel>(
                new NamedParameter("title", title),
                new NamedParameter("header", header),
                new NamedParameter("content", content),
                new NamedParameter("footer", footer));

            // The view model built above reaches the dialog only through a constructor parameter
            // named viewModel, so renaming that parameter cuts the link.
            return context.Resolve<Sollemex.Core.Ui.Common.GenericRestartDialog>(new NamedParameter("viewModel", viewModel));
        }

        public System.Windows.Window GetTestControlsWindow()
        {
            return context.Resolve<Sollemex.Core.Ui.Common.TestControls>();
        }

        public System.Windows.Window GetFeatureTogglesWindow()
        {
            return context.Resolve<Sollemex.Core.Ui.Common.FeatureToggleList>();
        }

        public IAutoSelectionAttacher GetAutoSelectionAttacher<T>(Universal.Collections.ISelectedItemsProvider<T> selectedItemsProvider, System.Collections.Specialized.INotifyCollectionChanged observedCollection, System.Collections.Generic.IEnumerable<T> sourceCollection, System.Func<T, System.Collections.Specialized.INotifyCollectionChanged> getObservedChildCollection)
        {
            // Each value is keyed by its declared type, and the four types always differ, so the
            // implementation resolved for IAutoSelectionAttacher receives them by matching
            // constructor parameter types in any order.
            var parameter = new Autofac.Core.Parameter[]
            {
                new TypedParameter(typeof(Universal.Collections.ISelectedItemsProvider<T>), selectedItemsProvider),
                new TypedParameter(typeof(System.Collections.Specialized.INotifyCollectionChanged), observedCollection),
                new TypedParameter(typeof(System.Collections.Generic.IEnumerable<T>), sourceCollection),
                new TypedParameter(typeof(System.Func<T, System.Collections.Specialized.INotifyCollectionChanged>), getObservedChildCollection),
            };
            return this.context.Resolve<IAutoSelectionAttacher>(parameter);
        }

        public System.Windows.Window GetDefaultCancelDialog()
        {
            return context.Resolve<Sollemex.Core.Ui.DefaultCancelDialog>();
        }

        public System.Windows.Window GetCloseDialog()
        {
            return context.Resolve<Sollemex.Core.Ui.Dialogs.CloseDialog>();
        }

        public System.Windows.Window GetWorkInProgressDialog(Sollemex.Core.Contracts.WorkInProgress.WorkInProgressCommandRequestEnum hideCloseObvobexProgressHandler)
        {
            // Autofac supplies a Func factory for CloseDialog; invoking it with the enum value
            // creates the dialog with that value passed to its constructor, whereas GetCloseDialog
            // resolves it with no parameters.
            return context.Resolve<System.Func<Sollemex.Core.Contracts.WorkInProgress.WorkInProgressCommandRequestEnum, Core.Ui.Dialogs.CloseDialog>>()(hideCloseObvobexProgressHandler);
        }
    }
}
