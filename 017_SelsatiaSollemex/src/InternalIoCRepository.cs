/*
 * Builds the application's windows, controls and helper objects by resolving them from an Autofac
 * IComponentContext given at construction. Each Get method resolves one concrete type and returns
 * it as a broader type such as Window, UserControl or object, so a caller that needs the concrete
 * class casts the result. Arguments a caller passes in are forwarded as TypedParameter values,
 * which Autofac hands to the constructor parameter whose declared type matches exactly. The
 * container fills every other constructor parameter from its registrations.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Controls;
using Autofac;
using Autofac.Core;
using Autofac.Core.Registration;
using Selsatia.Sollemex.Core.Ui.Buildings;
using Selsatia.Sollemex.Core.Ui.ChangeLog;
using Selsatia.Sollemex.Core.Ui.Common;
using Selsatia.Sollemex.Core.Ui.Interfaces;
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
using Selsatia.Sollemex.Core.Ui.Project;
using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces;
using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.View;
using Selsatia.Sollemex.Modules.SelsatiaDevice.View;
using Selsatia.Sollemex.View;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.ViewModel;
using System;
using System.Windows;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Ui;
using Selsatia.Sollemex.Core.Ui.Dialogs;

namespace Selsatia.Sollemex
{
    internal class InternalIoCRepository : IInversionOfControlRepository
    {
        /// <summary>
        /// Every resolve in this class goes through this context, and only when a Get method is
        /// called, not at construction.
        /// </summary>
        private readonly IComponentContext context;
        public InternalIoCRepository(IComponentContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Returns the resolved Settings window typed as Window; ViewController casts it back to
        /// Settings.
        /// </summary>
        public Window GetSettingsViewModel()
        {
            return context.Resolve<Settings>();
        }

        public Window GetBuildingWizardDialog()
        {
            return context.Resolve<BuildingWizardDialog>();
        }

        public Window GetFirmwareUpdate()
        {
            return context.Resolve<FirmwareUpdateView>();
        }

        public Window GetLogfilesDialog()
        {
            return context.Resolve<LogfilesDialog>();
        }

        public Window GetDeviceNotSupportedDialog(string firmwareVersion, bool wrongTemplate = false)
        {
            // The firmware text and the flag are matched by their types string and bool, and
            // wrongTemplate is false when callers omit it.
            return context.Resolve<DeviceNotSupportedDialog>(new TypedParameter(typeof(string), firmwareVersion),
                new TypedParameter(typeof(bool), wrongTemplate));
        }

        public object GetUndoRedoButtonControl(IUndoRedoButtonViewModel undoRedoButtonViewModel)
        {
            return context.Resolve<UndoRedoButtonControl>(new TypedParameter(typeof(IUndoRedoButtonViewModel),
                undoRedoButtonViewModel));
        }

        public UserControl GetLastChangedControl()
        {
            return context.Resolve<LastProjectChanged>();
        }

        public Window GetCreateNewProjectWindow()
        {
            return context.Resolve<CreateNewProject>();
        }

        public UserControl GetChangeLogControl(IChangeLogViewModel viewModel)
        {
            return context.Resolve<ChangeLogView>(new TypedParameter(typeof(IChangeLogViewModel), viewModel));
        }

        public UserControl GetUndoPopUpControl()
        {
            // The list view model is resolved first and then handed to the control. The parameter
            // is keyed by the concrete type UndoRedoListViewModel, so it binds only to a
            // constructor parameter declared with that exact type.
            var model = context.Resolve<IUndoRedoListViewModel>();
            return context.Resolve<UndoRedoStackList>(new TypedParameter(typeof(UndoRedoListViewModel), model));
        }

        public UserControl GetCommissioningPopup()
        {
            return context.Resolve<CommissioningPopup>();
        }

        public Window GetProjectScopeDialog()
        {
            return context.Resolve<ProjectScopeMain>();
        }

        public UserControl GetMessageServicePopUpControl()
        {
            return context.Resolve<MessageServiceListView>();
        }

        public Window GetAboutboxWindow()
        {
            return context.Resolve<AboutBox>();
        }

        public Window GetShowRestartDialog()
        {
            return context.Resolve<RestartDialog>();
        }

        public Window GetTestControlsWindow()
        {
            return context.Resolve<TestControls>();
        }

        public IAutoSelectionAttacher GetAutoSelectionAttacher<T>(
            ISelectedItemsProvider<T> selectedItemsProvider, INotifyCollectionChanged observedCollection,
            IEnumerable<T> sourceCollection,
            IAutoSelectConsumer consumer, Func<T, INotifyCollectionChanged> getObservedChildCollection)
        {
            // One TypedParameter per argument, matched by exact declared type, so the order of the
            // attacher's constructor parameters does not matter. T is fixed by the caller, so with
            // T = string the first parameter is typed ISelectedItemsProvider<string>.
            var parameters = new Parameter[]
            {
                new TypedParameter(typeof (ISelectedItemsProvider<T>), selectedItemsProvider),
                new TypedParameter(typeof (INotifyCollectionChanged), observedCollection),
                new TypedParameter(typeof (IEnumerable<T>), sourceCollection),
                new TypedParameter(typeof (IAutoSelectConsumer), consumer),
                new TypedParameter(typeof (Func<T, INotifyCollectionChanged>), getObservedChildCollection)
            };
            return context.Resolve<IAutoSelectionAttacher>(parameters);
        }

        public Window GetDefaultCancelDialog()
        {
            return context.Resolve<DefaultCancelDialog>();
        }

        public Window GetCloseDialog()
        {
            return context.Resolve<CloseDialog>();
        }

        public Window GetChooseFirmware(IFirmwareUpdateItemViewModel firmwareUpdateItemViewModel)
        {
            // The resolve happens in two steps. The choose-firmware view model is built around the
            // item view model first, and is then passed into the dialog's constructor.
            var chooseFirmwareDialogViewModel =
                 context.Resolve<IChooseFirmwareViewModel>(new TypedParameter(
                        typeof(IFirmwareUpdateItemViewModel), firmwareUpdateItemViewModel));

            var param2 = new TypedParameter(typeof(IChooseFirmwareViewModel), chooseFirmwareDialogViewModel);
            return context.Resolve<ChooseFirmwareDialog>(param2);
        }
    }
}
