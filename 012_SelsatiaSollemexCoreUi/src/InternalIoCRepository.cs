/*
 * Builds the application's windows and popup controls by resolving them from an Autofac component
 * context. Most methods resolve a view type directly and let Autofac inject its constructor
 * dependencies. Where the caller supplies runtime data, the method first resolves a view model
 * with those values as named parameters, then passes that view model to the view. Resolving a type
 * that has no registration throws Autofac's ComponentNotRegisteredException.
 */
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ScanCertificate;
using Selsatia.Sollemex.Core.Contracts.WorkInProgress;
using Selsatia.Sollemex.Core.Ui.Common;
using Selsatia.Sollemex.Core.Ui.Dialogs;
using Selsatia.Sollemex.Core.Ui.GeneralUpdates;
using Selsatia.Sollemex.Core.Ui.Interfaces;
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
using Selsatia.Sollemex.Core.Ui.Project;
using Selsatia.Sollemex.Core.Ui.ScanCertificate;
using Selsatia.Sollemex.Core.Ui.UndoRedo;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui
{
    class InternalIoCRepository : IInversionOfControlRepository
    {
        /// <summary>
        /// The container scope that serves every Get method; it is supplied once and never
        /// replaced.
        /// </summary>
        private readonly IComponentContext context;

        public InternalIoCRepository(IComponentContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Despite its name, this resolves and returns the Settings window, not a view model.
        /// </summary>
        public Window GetSettingsViewModel()
        {
            return context.Resolve<Settings>();
        }

        public Window GetScanCertificateDialog(IScanRequest scanRequest, IServiceObject deviceOrComponent)
        {
            // NamedParameter matches constructor parameters by name, so renaming "scanRequest" or
            // "deviceOrComponent" in the view model's constructor breaks this lookup.
            IScanCertificateViewModel scanCertificateViewModel = context.Resolve<IScanCertificateViewModel>(
                            new NamedParameter("scanRequest", scanRequest),
                            new NamedParameter("deviceOrComponent", deviceOrComponent));
            // Returns null only when the resolved view model is null. Otherwise the view receives
            // it through its "viewModel" parameter.
            if (scanCertificateViewModel != null)
            {
                return context.Resolve<ScanCertificateView>(new NamedParameter("viewModel", scanCertificateViewModel));
            }

            return null;
        }

        public Window GetFirmwareUpdate()
        {
            // Resolved by the registration key "FirmwareUpdateView" rather than by a concrete
            // type.
            return context.ResolveNamed<Window>("FirmwareUpdateView");
        }

        public Window GetLogfilesDialog()
        {
            return context.Resolve<LogfilesDialog>();
        }

        public Window GetCreateNewProjectWindow()
        {
            return context.Resolve<CreateNewProject>();
        }

        public Window GetSelectProjectTypeWindow()
        {
            return context.Resolve<SelectProjectType>();
        }

        public UserControl GetUndoPopUpControl()
        {
            IUndoRedoListViewModel undoredoListViewModel = context.Resolve<IUndoRedoListViewModel>();
            // The TypedParameter matches a constructor parameter of the concrete type
            // UndoRedoListViewModel, not of the interface that was resolved.
            return context.Resolve<UndoRedoStackList>(new TypedParameter(typeof(UndoRedoListViewModel), undoredoListViewModel));
        }

        public UserControl GetCommissioningPopup()
        {
            // The "as" cast yields null if the registered implementation is not a UserControl.
            return context.Resolve<ICommissioningPopup>() as UserControl;
        }

        public UserControl GetMessageServicePopUpControl()
        {
            return context.Resolve<MessageServiceListView>();
        }

        public UserControl GetShowAvailableUpdatesControl()
        {
            return context.Resolve<UpdateListView>();
        }

        public Window GetAboutBoxWindow()
        {
            return context.Resolve<AboutBox>();
        }
        public Window GetShowLanguageRestartDialog()
        {
            return context.Resolve<RestartDialog>();
        }

        public Window GetShowGenericRestartDialog(string title, string header, string content, string footer = null)
        {
            // The footer defaults to null and is passed on as it is, together with the title,
            // header and content. The view model's constructor parameters must carry these exact
            // names.
            IGenericRestartDialogViewModel vm = context.Resolve<IGenericRestartDialogViewModel>(
                new NamedParameter("title", title),
                new NamedParameter("header", header),
                new NamedParameter("content", content),
                new NamedParameter("footer", footer));
            return context.Resolve<GenericRestartDialog>(new NamedParameter("viewModel", vm));
        }

        public Window GetTestControlsWindow()
        {
            return context.Resolve<TestControls>();
        }

        public Window GetFeatureTogglesWindow()
        {
            return context.Resolve<FeatureToggleList>();
        }

        public Window GetEditConfigurationEstimationSettingsWindow()
        {
            return context.Resolve<EditConfigurationEstimationSettings>();
        }

        public Window GetDefaultCancelDialog()
        {
            return context.Resolve<DefaultCancelDialog>();
        }

        public Window GetWorkInProgressDialog(WorkInProgressCommandRequestEnum hideCloseObvobexProgressHandler)
        {
            // Autofac generates this Func factory. The enum argument is supplied to CloseDialog's
            // constructor by its type, and invoking the factory returns a new CloseDialog.
            return context.Resolve<Func<WorkInProgressCommandRequestEnum, CloseDialog>>().Invoke(hideCloseObvobexProgressHandler);
        }

        public UserControl GetQuickNavigationPopUpControl()
        {
            return context.Resolve<QuickNavigation>();
        }
    }
}
