/*
 * Hosts a data point container view in a window and closes it once a data point selection is
 * confirmed or no physical devices exist. A selection can be confirmed with Enter inside the grid
 * or a double-click on a grid row, and both paths go through ConfirmExecuter, which runs the view
 * model's confirm command and then closes. The confirmation button only closes the window. On load
 * the window checks for physical devices; if there are none, it shows a no-device dialog and
 * closes. On close it cancels grid edits, detaches the view model and content, and clears
 * bindings.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Core.Ui.DataPoints.Views
{
    public partial class DataPointContainerWindow : SelsatiaWindow
    {
        private readonly IDevicesCollectionProvider allDevicesCollectionProvider;
        private readonly Func<NoDeviceAssignedDialogMetaData, INoDeviceAssignedDialogViewModel> noDeviceAssignedDialogViewModelCreator;
        private readonly IDialogService dialogService;
        private readonly IDataPointContainerWindowViewModel viewModel;

        /// <summary>
        /// The view model is kept both as DataContext and as a field because the input handlers
        /// call its ConfirmDataPointSelectionCommand directly. The injected view is placed in the
        /// content control only when not in design mode.
        /// </summary>
        public DataPointContainerWindow(IDataPointContainerWindowViewModel viewModel,
                                        DataPointContainerView view,
                                        IDevicesCollectionProvider allDevicesCollectionProvider,
                                        Func<NoDeviceAssignedDialogMetaData, INoDeviceAssignedDialogViewModel> noDeviceAssignedDialogViewModelCreator, IDialogService dialogService)
        {            

            this.allDevicesCollectionProvider = allDevicesCollectionProvider;
            this.noDeviceAssignedDialogViewModelCreator = noDeviceAssignedDialogViewModelCreator;
            this.dialogService = dialogService;

            DataContext = viewModel;            
            this.viewModel = viewModel;
            this.InitializeComponent();
            buttonConfirmationButton.Click += this.ButtonConfirmationButtonClick;
            Closed += this.DataPointContainerWindowClosed;
            Loaded += DataPointContainerWindowLoaded;
            PreviewMouseLeftButtonDown += DataPointContainerWindow_MouseLeftButtonDown;
            MouseDoubleClick += GridViewRow_OnMouseDoubleClick;
            PreviewKeyDown += DataPointContainerWindow_KeyDown;

            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                this.contentControlDataPointContainer.Content = view;
            }
        }

        /// <summary>
        /// Enter confirms only when the key event's original source is a grid cell or the grid
        /// itself. Enter pressed in any other control in the window does nothing here.
        /// </summary>
        private void DataPointContainerWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                if (e.OriginalSource is GridViewCell || e.OriginalSource is RadGridView)
                {
                    ConfirmExecuter();
                }
            }
        }

        private void GridViewRow_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click while Ctrl or Shift is held returns at once and confirms nothing.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) ||
                Keyboard.IsKeyDown(Key.RightCtrl) ||
                Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                return;
            }

            var originalSourceDependencyObject = e.OriginalSource as DependencyObject;
            if (originalSourceDependencyObject != null)
            {
                var row = UiHelper.GetVisualParent<GridViewRow>(originalSourceDependencyObject);
                if (row != null)
                {
                    // Rows in edit mode are skipped, as are rows whose data context type is named
                    // GroupAddressInformationViewModel. The check compares only the simple type
                    // name, so renaming that class changes which rows can confirm.
                    if (!row.IsInEditMode && !row.DataContext.GetType().Name.Equals("GroupAddressInformationViewModel"))
                    {
                        // The first action disables the window, and the second runs on the given
                        // Dispatcher with the value 300 passed along. If the command can execute,
                        // ConfirmExecuter runs and closes the window; otherwise the window is
                        // re-enabled so the user can continue.
                        DelayedOperation.Execute(() => { IsEnabled = false; }, () =>
                        {
                            if (viewModel.ConfirmDataPointSelectionCommand.CanExecute())
                            {
                                ConfirmExecuter();
                            }
                            else
                            {
                                IsEnabled = true;
                            }
                        }, Dispatcher, () => true, 300);
                    }
                }
            }
        }

        /// <summary>
        /// This handles PreviewMouseLeftButtonDown, so it runs on the window before the clicked
        /// child gets the event.
        /// </summary>
        private void DataPointContainerWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //ignore Radgrid double-clicks on the same cell, because the cell is going to be put into edit mode ...
            //ignore also if focus is already in scope
            //ignore also if focus is in context menu
            if (e.ClickCount > 1 ||
                e.Source == Keyboard.FocusedElement ||
                UiHelper.GetVisualParent<System.Windows.Controls.MenuItem>(e.OriginalSource) != null ||
                e.OriginalSource.GetType().FullName == "System.Windows.Controls.TextBoxView")//this is because clicking onto a textbox makes the textboxview the parent of the textbox and we need to make the window (this) focused to close the window afterwards and we cannot read the backing boolean to the focus is currently in a textbox
            {
                return;
            }

            //Focus the window so that clicking outside the window deselect the textbox and closes the window
            FocusManager.SetFocusedElement(this, this);
        }

        /// <summary>
        /// The window closes only after the command has executed. If CanExecute is false, nothing
        /// happens and the window stays open and enabled as it was.
        /// </summary>
        private void ConfirmExecuter()
        {
            if (viewModel.ConfirmDataPointSelectionCommand.CanExecute())
            {
                viewModel.ConfirmDataPointSelectionCommand.Execute();
                Dispatch.Action(Close);
            }
        }

        private void DataPointContainerWindowLoaded(object sender, RoutedEventArgs e)
        {
            // When no physical device exists, the dialog and the Close are dispatched at Normal
            // priority. ReconfigureView below is still called in this handler in either case.
            if (!allDevicesCollectionProvider.GetAllPhysicalDevices().Any())
            {
                // NoBackNavigation is set on the dialog metadata before the creator builds the
                // dialog's view model from it.
                var metaData = new NoDeviceAssignedDialogMetaData {NoBackNavigation = true};
                Dispatch.Action(() =>
                {
                    dialogService.ShowDialogAsync(noDeviceAssignedDialogViewModelCreator(metaData));
                    Close();
                }, DispatcherPriority.Normal);
            }

            viewModel.ReconfigureView();
        }

        private void ButtonConfirmationButtonClick(object sender, RoutedEventArgs e)
        {
            // Closes through Dispatch.Action without calling ConfirmExecuter, so the command is
            // not executed from this handler.
            Dispatch.Action(Close);
        }

        private void DataPointContainerWindowClosed(object sender, System.EventArgs e)
        {
            //Stop cell editing- otherwise lost focus leads to setting of old value from editor
            UiHelper.GetVisualChildren<RadGridView>(this).Foreach(c => c.CancelEdit());
            // Once edits are cancelled, the view model and hosted view are detached and bindings
            // on the window and the button are cleared.
            DataContext = null;
            contentControlDataPointContainer.Content = null;
            BindingOperations.ClearAllBindings(this);
            BindingOperations.ClearAllBindings(buttonConfirmationButton);
        }

       
    }
}
